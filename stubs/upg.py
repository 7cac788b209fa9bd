#!/usr/bin/env python3
"""Stand-in for the UPG host (the host whose id is UPGConstants.UPGHost, 100, format TXN_UPG_API), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8093 by default) and takes the UPG requests as JSON POSTs:
paylink.svc/api/GenerateQR answers the QR code of the payment, composed from the request (the merchant-presented
payload of stubs/pwms.py: merchant and terminal id, amount, reference) with the next number of its transactions;
paylink.svc/api/RefundTransaction refunds an amount above zero (its network reference the next number) and declines
the rest. The back end asks it only where the environment (EnvironmentName) is Test (GenerateQR) or Prod (refunds).
"""
import importlib.util
import json
import os
import sys
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

_spec = importlib.util.spec_from_file_location("pwms", os.path.join(os.path.dirname(os.path.abspath(__file__)), "pwms.py"))
pwms = importlib.util.module_from_spec(_spec)
_spec.loader.exec_module(pwms)


class Handler(BaseHTTPRequestHandler):
    transactions = 0

    def do_POST(self):
        action = self.path.rstrip("/").split("/")[-1]
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        Handler.transactions += 1
        answer = {"Success": "true", "Message": "Success", "ResCode": "00", "TxnId": str(Handler.transactions),
                  "TxnDate": datetime.now().strftime("%y%m%d%H%M%S"), "MerchantReference": request.get("MerchantReference")}
        if action == "GenerateQR":
            answer.update({"ISOQR": pwms.merchant_qr({"MID": request.get("MerchantId"), "TID": request.get("TerminalId"), "Amount": request.get("Amount"),
                                                      "ReferenceNumber": str(Handler.transactions)}),
                           "IsTahweelQR": bool(request.get("TahweelQR")), "IsmVisaQR": bool(request.get("mVisaQR")), "ReceiverCountryId": "818",
                           "Validity": request.get("Validity"), "SystemReference": Handler.transactions})
        elif action == "RefundTransaction" and not float(request.get("Amount") or 0) > 0:
            answer.update({"Success": "false", "Message": "Invalid amount", "ResCode": "13"})
        else:
            answer["NetworkReference"] = str(Handler.transactions)
        body = json.dumps(answer).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8093), Handler).serve_forever()
