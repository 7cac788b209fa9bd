#!/usr/bin/env python3
"""Stand-in for the PWMS wallet system, which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8094 by default). A POST to /pwms/<action> is a request
to that action: a merchant that it registers gets a wallet merchant id made of the bank's and its own id,
a deposit or refund the next number of its wallet transactions;
the stand-in keeps no wallets and no logs of its own, so it answers each action as taken, with
the request's own fields echoed back, and with empty lists for the log searches (GetCommunicationLogs, GetExceptionLogs).
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    transactions = 0

    def do_POST(self):
        action = self.path.rstrip("/").split("/")[-1]
        length = int(self.headers.get("Content-Length") or 0)
        request = json.loads(self.rfile.read(length) or b"{}")
        answer = dict(request)
        answer.update({"Success": True, "Message": None, "Action": action})
        if action == "RegisterMerchant":
            # the wallet system's own id of the merchant that it registers
            answer["MerchantIdTahweel"] = "TW" + str(request.get("TahweelBankId") or 0) + str(request.get("MID") or "")
        if action in ("Deposit_EX", "ConfirmRefundTransfer"):
            # the wallet transaction that the deposit or refund makes
            Handler.transactions += 1
            answer["TxnId" if action == "Deposit_EX" else "ExternalTxnId"] = str(Handler.transactions)
        if action in ("GetCommunicationLogs", "GetExceptionLogs"):
            answer.update({"TotalCount": 0, "Logs": []})
        body = json.dumps(answer).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8094), Handler).serve_forever()
