#!/usr/bin/env python3
"""Stand-in for PayMob's Accept API (the PayMob payments of ExecutePM), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8102 by default) and keeps in memory the tokens, orders, payment
keys and transactions it makes, answering with the field names of PayMob's JSON:
  POST /api/auth/tokens                 a token for an API key (refused without one)
  POST /api/ecommerce/orders            an order of amount_cents and currency, with the merchant's own reference
                                        (merchant_order_id, once per token's key); needs a token it gave
  POST /api/acceptance/payment_keys     a payment key for an order of the token's key, of the order's amount, for an
                                        integration (integration_id)
  POST /api/acceptance/payments/pay     pays a payment key from a source: a mobile wallet (subtype WALLET, its mobile as
                                        identifier) makes a pending transaction, whose redirect_url the customer opens to
                                        confirm it; an amount of zero, or another source, is declined
  GET  /api/acceptance/transactions/<id>  a transaction as it stands
  GET  /wallet/<id>                     the customer confirms the pending wallet transaction (it succeeds)
"""
import json
import sys
import threading
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

port = int(sys.argv[1]) if len(sys.argv) > 1 else 8102
tokens = {}          # token -> API key
orders = {}          # id -> order
payment_keys = {}    # token -> payment key
transactions = {}    # id -> transaction
lock = threading.Lock()


def refuse(status, detail):
    return status, {"detail": detail}


def auth(request):
    if not request.get("api_key"):
        return refuse(403, "api_key is required")
    token = uuid.uuid4().hex
    tokens[token] = request["api_key"]
    return 201, {"token": token, "profile": {"api_key": request["api_key"]}}


def register_order(request):
    key = tokens.get(request.get("auth_token"))
    if key is None:
        return refuse(401, "Invalid token")
    if not isinstance(request.get("amount_cents"), int) or request["amount_cents"] < 0:
        return refuse(400, "amount_cents must be a whole number of cents")
    reference = request.get("merchant_order_id")
    if reference and any(o["api_key"] == key and o["merchant_order_id"] == reference for o in orders.values()):
        return refuse(422, "duplicate merchant_order_id")
    with lock:
        order = {"id": len(orders) + 1, "amount_cents": request["amount_cents"], "currency": request.get("currency") or "EGP",
                 "merchant_order_id": reference, "delivery_needed": bool(request.get("delivery_needed")), "api_key": key, "paid_amount_cents": 0}
        orders[order["id"]] = order
    return 201, {k: v for k, v in order.items() if k != "api_key"}


def payment_key(request):
    key = tokens.get(request.get("auth_token"))
    if key is None:
        return refuse(401, "Invalid token")
    order = orders.get(request.get("order_id"))
    if order is None or order["api_key"] != key:
        return refuse(404, "Order not found")
    if request.get("amount_cents") != order["amount_cents"]:
        return refuse(400, "amount_cents differs from the order's")
    if not request.get("integration_id") or not (request.get("billing_data") or {}).get("phone_number"):
        return refuse(400, "integration_id and billing_data.phone_number are required")
    token = uuid.uuid4().hex
    payment_keys[token] = {"order_id": order["id"], "amount_cents": order["amount_cents"], "currency": request.get("currency") or order["currency"],
                           "integration_id": request["integration_id"]}
    return 201, {"token": token}


def pay(request):
    key = payment_keys.get(request.get("payment_token"))
    if key is None:
        return refuse(401, "Invalid payment token")
    source = request.get("source") or {}
    wallet = source.get("subtype") == "WALLET" and bool(source.get("identifier"))
    approved = wallet and key["amount_cents"] > 0
    with lock:
        txn_id = len(transactions) + 1
        transaction = {"id": txn_id, "order": {"id": key["order_id"]}, "amount_cents": key["amount_cents"], "currency": key["currency"],
                       "integration_id": key["integration_id"], "source_data": {"type": "wallet" if wallet else source.get("subtype"), "phone_number": source.get("identifier")},
                       "pending": approved, "success": False, "is_voided": False,
                       "redirect_url": "http://127.0.0.1:%d/wallet/%d" % (port, txn_id) if approved else None}
        transactions[txn_id] = transaction
    return 200, transaction


def confirm(txn_id):
    transaction = transactions.get(txn_id)
    if transaction is None or not transaction["pending"]:
        return refuse(404, "No pending transaction")
    transaction["pending"] = False
    transaction["success"] = True
    orders[transaction["order"]["id"]]["paid_amount_cents"] += transaction["amount_cents"]
    return 200, transaction


routes = {
    "/api/auth/tokens": auth,
    "/api/ecommerce/orders": register_order,
    "/api/acceptance/payment_keys": payment_key,
    "/api/acceptance/payments/pay": pay,
}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        route = routes.get(self.path.split("?")[0].rstrip("/"))
        if route is None:
            self.answer(404, {"detail": "Not found"})
            return
        length = int(self.headers.get("Content-Length") or 0)
        self.answer(*route(json.loads(self.rfile.read(length) or b"{}")))

    def do_GET(self):
        parts = self.path.split("?")[0].strip("/").split("/")
        if parts[:3] == ["api", "acceptance", "transactions"] and len(parts) == 4 and parts[3].isdigit() and int(parts[3]) in transactions:
            self.answer(200, transactions[int(parts[3])])
        elif len(parts) == 2 and parts[0] == "wallet" and parts[1].isdigit():
            self.answer(*confirm(int(parts[1])))
        else:
            self.answer(404, {"detail": "Not found"})

    def answer(self, status, data):
        body = json.dumps(data).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
