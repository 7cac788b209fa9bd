#!/usr/bin/env python3
"""Stand-in for the Visa network's mVisa host (ISO 8583 over TCP, written as stubs/nps.py writes it), which can't be had here.

The back end connects to it (127.0.0.1, port from the first argument, 8091 by default) and logs in. It answers the
back end's network messages (0800) with 0810 and response code 00, and its refunds (0200) with 0210 and response code
00 where the amount (field 4) is above zero, else 13. The messages that the network sends to a merchant are started
over HTTP (127.0.0.1, port from the second argument, 8090 by default): a POST to /<type> (0200 a P2M payment, 0220 its
advice, 0420 its reversal) with the message's fields as JSON ({"4": "000000005000", "37": "...", ...}) sends it to the
connected back end and answers the back end's response (found by its field 37) as JSON: its type and fields. It answers
503 while no back end is connected and 504 when no response comes in 30 seconds.
"""
import json
import socketserver
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

from nps import Handler, build, parse

CONNECTION = {}
WAITING = {}


def send(sock, mti, fields):
    message = build(mti, fields).encode("ascii")
    sock.sendall(b"%04d" % len(message) + message)


class Connection(Handler):
    def handle(self):
        CONNECTION["socket"] = self.request
        while True:
            header = self.read(4)
            if not header:
                CONNECTION.pop("socket", None)
                return
            mti, fields = parse(self.read(int(header)).decode("ascii"))
            print(mti, flush=True)
            if mti == "0800":
                send(self.request, "0810", {**fields, 39: "00"})
            elif mti == "0200":
                send(self.request, "0210", {**fields, 39: "00" if int(fields.get(4, "0") or "0") > 0 else "13"})
            elif fields.get(37) in WAITING:
                WAITING[fields[37]].append((mti, fields))


class Control(BaseHTTPRequestHandler):
    def do_POST(self):
        mti = self.path.strip("/")
        fields = {int(k): v for k, v in json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}").items()}
        sock = CONNECTION.get("socket")
        if sock is None:
            return self.answer(503, {"error": "no back end is connected"})
        responses = WAITING.setdefault(fields.get(37, ""), [])
        send(sock, mti, fields)
        for _ in range(300):
            if responses:
                WAITING.pop(fields.get(37, ""), None)
                reply_mti, reply = responses[0]
                return self.answer(200, {"type": reply_mti, "fields": {str(k): v for k, v in reply.items()}})
            threading.Event().wait(0.1)
        WAITING.pop(fields.get(37, ""), None)
        self.answer(504, {"error": "no response"})

    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    tcp = socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8091), Connection)
    threading.Thread(target=tcp.serve_forever, daemon=True).start()
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 8090), Control).serve_forever()
