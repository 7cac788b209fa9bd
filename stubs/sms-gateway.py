#!/usr/bin/env python3
"""Stand-in for the SMS gateways (Vodafone's XML API, UPG's SMS service, MoMo Pay's notification API) that can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8092 by default). A POST is an SMS to send: the receiver
and text are read from the request (Vodafone's XML <ReceiverMSISDN>/<SMSText>, JSON toMobileNumber/smsMessage, or
MoMo Pay's JSON to/body), kept, and answered as the gateway answers a message it took (<ResultStatus>SUCCESS</ResultStatus>;
MoMo Pay: statusCode 0000, or 4000 where the receiver or text is missing).
GET /messages?to=<mobile> returns the texts sent to that mobile, newest last, as a JSON list.
"""
import json
import re
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

sent = []


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8", "replace")
        if body.lstrip().startswith("{"):
            data = json.loads(body)
            if "body" in data or "to" in data:
                if not data.get("to") or not data.get("body"):
                    self.answer(200, "application/json", json.dumps({"statusCode": "4000", "statusDescription": "Receiver or message missing"}))
                    return
                sent.append({"to": data["to"].lstrip("+"), "text": data["body"]})
                self.answer(200, "application/json", json.dumps({"statusCode": "0000", "statusDescription": "Message sent to " + data["to"]}))
                return
            sent.append({"to": data.get("toMobileNumber"), "text": data.get("smsMessage")})
            self.answer(200, "application/json", json.dumps({"status": "SUCCESS"}))
            return
        to = re.search(r"<ReceiverMSISDN>(.*?)</ReceiverMSISDN>", body, re.S)
        text = re.search(r"<SMSText>(.*?)</SMSText>", body, re.S)
        if not to or not text:
            self.answer(200, "application/xml", "<SubmitSMSResponse><ResultStatus>FAILURE</ResultStatus><SMSStatus>INVALID</SMSStatus></SubmitSMSResponse>")
            return
        sent.append({"to": to.group(1), "text": text.group(1)})
        self.answer(200, "application/xml", "<SubmitSMSResponse><ResultStatus>SUCCESS</ResultStatus><SMSStatus>SUBMITTED</SMSStatus></SubmitSMSResponse>")

    def do_GET(self):
        url = urlparse(self.path)
        to = parse_qs(url.query).get("to", [None])[0]
        self.answer(200, "application/json", json.dumps([m["text"] for m in sent if to is None or m["to"] == to]))

    def answer(self, status, content_type, text):
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8092), Handler).serve_forever()
