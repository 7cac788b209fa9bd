#!/usr/bin/env python3
"""Stand-in for the 3-D Secure server (ThreeDSServerUrl) that PayLinkOperationBase opens card payments' 3-D Secure
transactions at, which is not rebuilt here.

It listens on 127.0.0.1 (port from the first argument, 8105 by default) and keeps its transactions in memory. Each request
of the back end is signed as PayLinkOperationBase.Create3DSTxn signs it: SecureHash is the HMAC-SHA256 (hex, upper case) of
"DateTimeLocalTrxn=<..>&MerchantId=<MerchantID>" keyed with the 3-D Secure secret (MwServerConstants.ThreeDSSecretKey); a
request whose hash does not match is refused (Success 1). Statuses are ThreeDSTxnStatus: 0 in progress, 1 authenticated,
2 failed, 3 completed (paid).
- POST /Create3DSTransaction opens a transaction (the request to pay it is its OriginalRequest) and answers its TxnId;
- GET or POST /Authenticate/<TxnGuid> is the payer's authentication page: the server authenticates the card of the kept
  request (a card number that passes the Luhn check and an expiry, yyMM, not past: status Y, ECI 05 for Visa, 02 otherwise,
  an XID and an authentication value; else N, ECI 07, failed) and answers the result with the ReturnURL to go back to;
- POST /Fetch3DSTransaction {TxnId, MerchantID, ...} answers the merchant's transaction with its status and result;
- POST /Update3DSTransaction {TxnId, TxnStatus, SystemReference, ...} sets them (a completed one no longer changes).
"""
import base64
import hashlib
import hmac
import json
import secrets
import sys
import threading
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

SECRET = "ThreeDSSecretKey"
LOCK = threading.Lock()
TRANSACTIONS = {}


def signed(request):
    data = "DateTimeLocalTrxn=%s&MerchantId=%s" % (request.get("DateTimeLocalTrxn") or "", request.get("MerchantID") or "")
    expected = hmac.new(SECRET.encode(), data.encode(), hashlib.sha256).hexdigest().upper()
    return hmac.compare_digest(expected, (request.get("SecureHash") or "").upper())


def luhn(number):
    digits = [int(d) for d in number if d.isdigit()]
    if len(digits) < 12 or len(digits) != len(number):
        return False
    total = 0
    for i, d in enumerate(reversed(digits)):
        if i % 2:
            d *= 2
            d = d - 9 if d > 9 else d
        total += d
    return total % 10 == 0


def authenticate(transaction):
    original = json.loads(transaction.get("OriginalRequest") or "{}")
    pan, expiry = original.get("PAN") or "", original.get("DateExpiration") or ""
    valid = luhn(pan) and len(expiry) == 4 and expiry.isdigit() and expiry >= datetime.now().strftime("%y%m")
    transaction["ThreeDSStatus"] = "Y" if valid else "N"
    transaction["ECI"] = ("05" if pan.startswith("4") else "02") if valid else "07"
    transaction["ThreeDSXID"] = base64.b64encode(secrets.token_bytes(20)).decode()
    transaction["VerToken"] = base64.b64encode(secrets.token_bytes(20)).decode() if valid else None
    transaction["TxnStatus"] = 1 if valid else 2


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        self.authenticate_page()

    def do_POST(self):
        if "/Authenticate/" in self.path:
            return self.authenticate_page()
        action = self.path.rstrip("/").split("/")[-1]
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        if not signed(request):
            return self.answer(200, {"Success": 1, "Message": "Invalid secure hash"})
        with LOCK:
            if action == "Create3DSTransaction":
                transaction = dict(request)
                transaction.update({"TxnId": len(TRANSACTIONS) + 1, "TxnStatus": 0, "SystemReference": 0})
                TRANSACTIONS[transaction["TxnId"]] = transaction
                return self.answer(200, {"Success": 0, "TxnId": transaction["TxnId"], "Message": None})
            transaction = TRANSACTIONS.get(request.get("TxnId"))
            if transaction is None or transaction.get("MerchantID") != request.get("MerchantID"):
                return self.answer(200, {"Success": 1, "Message": "No such transaction"})
            if action == "Fetch3DSTransaction":
                answer = {k: transaction.get(k) for k in ("TxnId", "TxnGuid", "MerchantID", "TxnStatus", "Amount", "Currency", "MerchTxnRef",
                                                          "OriginalRequest", "ThreeDSStatus", "ECI", "ThreeDSXID", "VerToken", "SystemReference")}
                answer["Success"] = 0
                return self.answer(200, answer)
            if action == "Update3DSTransaction":
                if transaction["TxnStatus"] == 3:
                    return self.answer(200, {"Success": 1, "Message": "The transaction is completed"})
                transaction["TxnStatus"] = request.get("TxnStatus")
                transaction["SystemReference"] = request.get("SystemReference") or 0
                return self.answer(200, {"Success": 0, "Message": None})
        self.answer(404, {"Success": 1, "Message": "Unknown action " + action})

    def authenticate_page(self):
        guid = self.path.split("/Authenticate/")[-1].split("?")[0].strip("/")
        with LOCK:
            transaction = next((t for t in TRANSACTIONS.values() if str(t.get("TxnGuid")) == guid), None)
            if transaction is None:
                return self.answer(404, {"Message": "No such transaction"})
            if transaction["TxnStatus"] == 0:
                authenticate(transaction)
            self.answer(200, {"TxnId": transaction["TxnId"], "Status": transaction["ThreeDSStatus"], "ECI": transaction["ECI"],
                              "ReturnURL": transaction.get("ReturnURL")})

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
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8105), Handler).serve_forever()
