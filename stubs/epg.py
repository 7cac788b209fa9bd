#!/usr/bin/env python3
"""Stand-in for the EPG (Etisalat payment gateway, REST), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8101 by default) over plain HTTP (a host whose SSL is off) and
takes each request as a JSON POST to / holding one object named after its operation. It serves the operation a card
sale without 3-D Secure sends, Authorization (the card, Amount, Currency, OrderID, and the merchant's Customer,
UserName and Password): {"Transaction": {...}} with ResponseCode 0 (ResponseClass 0, "Request Processed Successfully"),
an ApprovalCode, a TransactionID and a UniqueID where the account is named and the amount is above zero; ResponseCode
13 where the amount is not; 5 where the account is not named. Another operation answers ResponseCode 30.
It prints the operation and order of each request.
"""
import json
import random
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        operation, properties = next(iter(request.items()), (None, {}))
        properties = properties or {}
        print(operation, properties.get("OrderID"), flush=True)
        answer = {"OrderID": properties.get("OrderID"), "UniqueID": str(uuid.uuid4())}
        if operation != "Authorization":
            answer.update(ResponseCode="30", ResponseClass="3", ResponseDescription="Operation not supported")
        elif not all(properties.get(p) for p in ("Customer", "UserName", "Password")):
            answer.update(ResponseCode="5", ResponseClass="3", ResponseDescription="Authentication failed")
        else:
            try:
                amount = float(properties.get("Amount") or 0)
            except ValueError:
                amount = 0
            if amount > 0:
                answer.update(ResponseCode="0", ResponseClass="0", ResponseDescription="Request Processed Successfully",
                              ApprovalCode=uuid.uuid4().hex[:6].upper(), TransactionID="".join(random.choice("0123456789") for _ in range(18)),
                              Amount={"Value": properties.get("Amount")})
            else:
                answer.update(ResponseCode="13", ResponseClass="2", ResponseDescription="Invalid amount")
        data = json.dumps({"Transaction": answer}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8101), Handler).serve_forever()
