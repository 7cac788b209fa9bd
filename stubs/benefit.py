#!/usr/bin/env python3
"""Stand-in for Benefit's payment gateway (the host BenefitConstants.BenefitHostId, 101, format TXN_Benefit_API, ServerIp1
127.0.0.1, ServerPort1 8108 by default, the first argument), which can't be had here.

BenefitHostsCommunicator posts each request as JSON to /BenefitHostsCommunicator; payments are kept in memory:
- Action PaymentInit starts a payment of a merchant (TranportalId) for an amount (major unit), a currency and the merchant's
  TrackId, and answers its PaymentId and the payment page (/pay) where the payer pays it;
- GET /pay?PaymentID=<id>&card=<card number> is the payer paying on that page: a card that passes the Luhn check pays an amount
  above zero (CAPTURED, with a transaction id, a reference and an authorization code), anything else is NOT CAPTURED; it
  answers the result and the ResponseURL to go back to (a payment is paid once);
- Action Inquiry answers a payment's result for its PaymentId, for the merchant that started it (INITIALIZED before it is paid);
  an unknown payment is refused (Result NOT FOUND).
"""
import json
import secrets
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

LOCK = threading.Lock()
PAYMENTS = {}


def luhn(number):
    digits = [int(d) for d in number or "" if d.isdigit()]
    if len(digits) < 12 or len(digits) != len(number):
        return False
    return sum(d if i % 2 == 0 else (d * 2 - 9 if d * 2 > 9 else d * 2) for i, d in enumerate(reversed(digits))) % 10 == 0


def result(payment):
    return {k: payment.get(k) for k in ("Result", "PaymentId", "TrackId", "TranId", "Ref", "AuthCode", "Amount", "ErrorText")}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        action = request.get("Action")
        with LOCK:
            if action == "PaymentInit":
                try:
                    amount = float(request.get("Amount") or 0)
                except ValueError:
                    amount = 0
                if not request.get("TranportalId") or not request.get("TrackId") or amount <= 0:
                    return self.answer({"Result": "FAILURE", "ErrorText": "TranportalId, TrackId and an amount above zero are required"})
                payment_id = str(secrets.randbelow(10 ** 15)).zfill(15)
                PAYMENTS[payment_id] = {"Result": "INITIALIZED", "PaymentId": payment_id, "TrackId": request["TrackId"], "Amount": request["Amount"],
                                        "TranportalId": request["TranportalId"], "ResponseURL": request.get("ResponseURL")}
                return self.answer({"Result": "SUCCESS", "PaymentId": payment_id, "TrackId": request["TrackId"],
                                    "PaymentPage": "http://%s:%s/pay" % self.server.server_address})
            if action == "Inquiry":
                payment = PAYMENTS.get(request.get("PaymentId") or "")
                if payment is None or payment["TranportalId"] != request.get("TranportalId"):
                    return self.answer({"Result": "NOT FOUND", "PaymentId": request.get("PaymentId"), "ErrorText": "No such payment"})
                return self.answer(result(payment))
        self.answer({"Result": "FAILURE", "ErrorText": "Unknown action %s" % action})

    def do_GET(self):
        url = urlparse(self.path)
        query = parse_qs(url.query)
        with LOCK:
            payment = PAYMENTS.get((query.get("PaymentID") or [""])[0])
            if url.path.rstrip("/") != "/pay" or payment is None:
                return self.answer({"Result": "NOT FOUND", "ErrorText": "No such payment"})
            if payment["Result"] == "INITIALIZED":
                if luhn((query.get("card") or [""])[0]):
                    payment.update({"Result": "CAPTURED", "TranId": str(secrets.randbelow(10 ** 12)), "Ref": str(secrets.randbelow(10 ** 12)).zfill(12),
                                    "AuthCode": str(secrets.randbelow(10 ** 6)).zfill(6)})
                else:
                    payment.update({"Result": "NOT CAPTURED", "ErrorText": "Invalid card"})
            self.answer(dict(result(payment), ResponseURL=payment["ResponseURL"]))

    def answer(self, body):
        data = json.dumps(body).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8108), Handler).serve_forever()
