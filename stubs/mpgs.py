#!/usr/bin/env python3
"""Stand-in for Mastercard Payment Gateway Services (MPGS), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8095 by default) and serves the REST paths of the gateway's
API over plain HTTP (a gateway host whose SSL is off), keeping what it is sent in memory:
- POST /api/rest/version/<v>/merchant/<merchant>/session makes a session and answers its id;
- PUT  .../merchant/<merchant>/order/<order>/transaction/<transaction> runs the request's apiOperation on the order:
  PAY, AUTHORIZE, CAPTURE, REFUND and VOID are approved (result SUCCESS, gateway code APPROVED, an authorization
  code) where the transaction's or order's amount is above zero, else declined (result FAILURE, DECLINED); the
  order's status follows (CAPTURED, AUTHORIZED, REFUNDED, CANCELLED); a CAPTURE is of an authorized order, a REFUND of a
  paid (captured) one and a VOID of either: another is refused (400, INVALID_REQUEST);
- GET  the same path answers the transaction as stored, or an error where there is none.
"""
import json
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ORDERS = {}
STATUS = {"PAY": "CAPTURED", "CAPTURE": "CAPTURED", "AUTHORIZE": "AUTHORIZED", "REFUND": "REFUNDED", "VOID": "CANCELLED"}
# the order statuses that a capture, refund or void needs
FOLLOW_UPS = {"CAPTURE": ("AUTHORIZED",), "REFUND": ("CAPTURED", "REFUNDED"), "VOID": ("AUTHORIZED", "CAPTURED")}


def amount_of(request):
    for part in ("transaction", "order"):
        value = (request.get(part) or {}).get("amount")
        if value not in (None, ""):
            return float(value)
    return 0.0


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def request_json(self):
        length = int(self.headers.get("Content-Length") or 0)
        return json.loads(self.rfile.read(length) or b"{}")

    def ids(self):
        parts = self.path.strip("/").split("/")
        return parts[parts.index("order") + 1], parts[parts.index("transaction") + 1]

    def do_POST(self):
        if not self.path.rstrip("/").endswith("/session"):
            return self.answer(404, {"result": "ERROR", "error": {"cause": "INVALID_REQUEST", "explanation": "Unknown path"}})
        self.request_json()
        self.answer(201, {"result": "SUCCESS", "session": {"id": "SESSION" + uuid.uuid4().hex, "version": uuid.uuid4().hex[:10]}})

    def do_PUT(self):
        order_id, transaction_id = self.ids()
        request = self.request_json()
        operation = request.get("apiOperation", "")
        if operation in FOLLOW_UPS and not ORDERS.get(order_id, {}).get("status") in FOLLOW_UPS[operation]:
            # a capture, refund or void is of an order that the gateway authorized or paid
            return self.answer(400, {"result": "ERROR", "error": {"cause": "INVALID_REQUEST",
                                                                  "explanation": "No order %s to %s" % (order_id, operation.lower())}})
        order = ORDERS.setdefault(order_id, {"id": order_id, "currency": (request.get("order") or {}).get("currency"), "transactions": {}})
        amount = amount_of(request) or (order.get("amount", 0.0) if operation == "VOID" else 0.0)
        approved = amount > 0
        transaction = {"id": transaction_id, "type": operation, "amount": "%.2f" % amount,
                       "currency": order["currency"] or (request.get("transaction") or {}).get("currency"),
                       "authorizationCode": uuid.uuid4().hex[:6].upper() if approved else None}
        order["transactions"][transaction_id] = transaction
        if approved:
            order["amount"] = order.get("amount") or amount
            order["status"] = STATUS.get(operation, order.get("status", "AUTHORIZED"))
        answer = {"result": "SUCCESS" if approved else "FAILURE",
                  "order": {"id": order_id, "amount": "%.2f" % order.get("amount", amount), "currency": transaction["currency"],
                            "status": order.get("status", "FAILED")},
                  "response": {"gatewayCode": "APPROVED" if approved else "DECLINED", "acquirerCode": "00" if approved else "05"},
                  "authorizationResponse": {"responseCode": "00" if approved else "05"},
                  "transaction": transaction}
        if not approved:
            answer["error"] = {"cause": "DECLINED", "explanation": "The amount must be above zero"}
        self.answer(200 if approved else 400, answer)

    def do_GET(self):
        order_id, transaction_id = self.ids()
        order = ORDERS.get(order_id)
        transaction = order and order["transactions"].get(transaction_id)
        if not transaction:
            return self.answer(404, {"result": "ERROR", "error": {"cause": "INVALID_REQUEST", "explanation": "No such transaction"}})
        self.answer(200, {"result": "SUCCESS", "order": {"id": order_id, "amount": "%.2f" % order.get("amount", 0.0),
                                                          "currency": order["currency"], "status": order.get("status")},
                          "transaction": transaction, "response": {"gatewayCode": "APPROVED"}})

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8095), Handler).serve_forever()
