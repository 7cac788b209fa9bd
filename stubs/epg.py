#!/usr/bin/env python3
"""Stand-in for the EPG (Etisalat payment gateway, REST), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8101 by default) over plain HTTP (a host whose SSL is off) and
takes each request as a JSON POST to / holding one object named after its operation. It serves the operation a card
sale without 3-D Secure sends, Authorization (the card, Amount, Currency, OrderID, and the merchant's Customer,
UserName and Password): {"Transaction": {...}} with ResponseCode 0 (ResponseClass 0, "Request Processed Successfully"),
an ApprovalCode, a TransactionID and a UniqueID where the account is named and the amount is above zero; ResponseCode
13 where the amount is not; 5 where the account is not named. It keeps the sales it approved, which the follow-ups name
by their TransactionID: Reporting answers a sale's Status (Identifier O while it is not reversed nor all refunded, else
C), Reversal reverses a sale not reversed nor refunded, Refund (Amount) refunds at most what is left of one (each
ResponseCode 0, with its own TransactionID); a follow-up of another sale is answered 25 (no such transaction), an amount
above what is left 13. Another operation answers ResponseCode 30. GET /transactions/<TransactionID> answers a sale
(its amount, the amount refunded, whether reversed).
It prints the operation and order of each request.
"""
import json
import random
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


# the approved sales by TransactionID: amount, amount refunded, whether reversed
sales = {}


def number(text):
    try:
        return float(text or 0)
    except ValueError:
        return 0


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        sale = sales.get(self.path.rstrip("/").split("/")[-1]) if self.path.startswith("/transactions/") else None
        self.send(404 if sale is None else 200, sale or {"message": "Not found"})

    def do_POST(self):
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        operation, properties = next(iter(request.items()), (None, {}))
        properties = properties or {}
        print(operation, properties.get("OrderID"), flush=True)
        answer = {"OrderID": properties.get("OrderID"), "UniqueID": str(uuid.uuid4())}
        sale = sales.get(properties.get("TransactionID") or "")
        if operation not in ("Authorization", "Reporting", "Reversal", "Refund"):
            answer.update(ResponseCode="30", ResponseClass="3", ResponseDescription="Operation not supported")
        elif not all(properties.get(p) for p in ("Customer", "UserName", "Password")):
            answer.update(ResponseCode="5", ResponseClass="3", ResponseDescription="Authentication failed")
        elif operation != "Authorization" and sale is None:
            answer.update(ResponseCode="25", ResponseClass="3", ResponseDescription="Transaction not found")
        elif operation == "Reporting":
            open_ = not sale["Reversed"] and sale["Refunded"] < sale["Amount"]
            answer.update(ResponseCode="0", ResponseClass="0", ResponseDescription="Request Processed Successfully", TransactionID=properties.get("TransactionID"),
                          Status={"Identifier": "O" if open_ else "C"})
        elif operation == "Reversal" and (sale["Reversed"] or sale["Refunded"]) \
                or operation == "Refund" and (sale["Reversed"] or not 0 < number(properties.get("Amount")) <= sale["Amount"] - sale["Refunded"]):
            answer.update(ResponseCode="13", ResponseClass="2", ResponseDescription="Invalid amount")
        elif operation != "Authorization":
            if operation == "Reversal":
                sale["Reversed"] = True
            else:
                sale["Refunded"] += number(properties.get("Amount"))
            answer.update(ResponseCode="0", ResponseClass="0", ResponseDescription="Request Processed Successfully",
                          TransactionID=str(random.randint(10 ** 17, 10 ** 18 - 1)))
        else:
            try:
                amount = float(properties.get("Amount") or 0)
            except ValueError:
                amount = 0
            if amount > 0:
                answer.update(ResponseCode="0", ResponseClass="0", ResponseDescription="Request Processed Successfully",
                              ApprovalCode=uuid.uuid4().hex[:6].upper(), TransactionID=str(random.randint(10 ** 17, 10 ** 18 - 1)),
                              Amount={"Value": properties.get("Amount")})
                sales[answer["TransactionID"]] = {"Amount": amount, "Refunded": 0.0, "Reversed": False}
            else:
                answer.update(ResponseCode="13", ResponseClass="2", ResponseDescription="Invalid amount")
        self.send(200, {"Transaction": answer})

    def send(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8101), Handler).serve_forever()
