#!/usr/bin/env python3
"""Stand-in for the mail server (SMTP) that can't be had here.

It takes mail by SMTP on 127.0.0.1 (port from the first argument, 2525 by default) and keeps it;
GET /messages?to=<address> on the next port (2526 by default) returns the mails sent to that address,
newest last, as a JSON list of {"from", "to", "data"} where data is the message as it came.
"""
import json
import socketserver
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

mails = []


class Smtp(socketserver.StreamRequestHandler):
    def reply(self, text):
        self.wfile.write((text + "\r\n").encode())

    def handle(self):
        self.reply("220 localhost stand-in SMTP")
        sender, recipients = None, []
        while True:
            line = self.rfile.readline().decode("utf-8", "replace")
            if not line:
                return
            command = line.strip().upper()
            if command.startswith("EHLO") or command.startswith("HELO"):
                self.reply("250 localhost")
            elif command.startswith("MAIL FROM:"):
                sender, recipients = line.strip()[10:].strip(" <>"), []
                self.reply("250 OK")
            elif command.startswith("RCPT TO:"):
                recipients.append(line.strip()[8:].strip(" <>"))
                self.reply("250 OK")
            elif command == "DATA":
                self.reply("354 End data with <CR><LF>.<CR><LF>")
                data = []
                while True:
                    chunk = self.rfile.readline().decode("utf-8", "replace")
                    if chunk in (".\r\n", ".\n", ""):
                        break
                    data.append(chunk[1:] if chunk.startswith("..") else chunk)
                for recipient in recipients:
                    mails.append({"from": sender, "to": recipient, "data": "".join(data)})
                self.reply("250 OK")
            elif command == "QUIT":
                self.reply("221 Bye")
                return
            else:
                self.reply("250 OK")


class Reader(BaseHTTPRequestHandler):
    def do_GET(self):
        to = parse_qs(urlparse(self.path).query).get("to", [None])[0]
        body = json.dumps([m for m in mails if to is None or m["to"].lower() == to.lower()]).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 2525
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    smtp = socketserver.ThreadingTCPServer(("127.0.0.1", port), Smtp)
    threading.Thread(target=smtp.serve_forever, daemon=True).start()
    ThreadingHTTPServer(("127.0.0.1", port + 1), Reader).serve_forever()
