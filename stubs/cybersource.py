#!/usr/bin/env python3
"""Stand-in for the CyberSource REST API, which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8100 by default) over plain HTTP (a host whose SSL is off) and
serves the paths a card sale and its follow-ups go through, each a JSON POST signed as CyberSource signs (headers v-c-merchant-id,
Date, Digest "SHA-256=<base64 of the body's SHA-256>" and Signature); a request whose digest does not match its body
or that lacks them is refused (401):
- POST /risk/v1/decisions (Decision Manager) accepts the payment: 201, status ACCEPTED, with its client reference;
- POST /pts/v2/payments authorizes the card (orderInformation.amountDetails.totalAmount): 201, status AUTHORIZED,
  an id, a reconciliation id and an approval code (processorInformation.responseCode 00) where the amount is above
  zero, else status DECLINED, errorInformation.reason PROCESSOR_DECLINED and processorInformation.responseCode 13;
- POST /pts/v2/payments/<id>/reversals reverses an authorized payment that it made and has not reversed: 201, status
  REVERSED, with the amount reversed;
- POST /pts/v2/payments/<id>/refunds refunds at most what is left of such a payment: 201, status PENDING, with the
  amount refunded; a payment that it did not make, or one reversed, or an amount above what is left is refused (400,
  status INVALID_REQUEST).
GET /pts/v2/payments/<id> answers such a payment: its status (AUTHORIZED or REVERSED), amount and the amount refunded.
It prints the path and the client reference code of each request.
"""
import base64
import hashlib
import json
import random
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def digits(count):
    return "".join(random.choice("0123456789") for _ in range(count))


# the authorized payments by id: amount, amount refunded, whether reversed
payments = {}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        digest = "SHA-256=" + base64.b64encode(hashlib.sha256(body).digest()).decode()
        if not self.headers.get("v-c-merchant-id") or not self.headers.get("Signature") or self.headers.get("Digest") != digest:
            return self.answer(401, {"response": {"rmsg": "Authentication Failed"}})
        request = json.loads(body or b"{}")
        reference = request.get("clientReferenceInformation") or {}
        print(self.path, reference.get("code"), flush=True)
        if self.path == "/risk/v1/decisions":
            return self.answer(201, {"id": digits(22), "status": "ACCEPTED", "clientReferenceInformation": reference,
                                     "riskInformation": {"score": {"result": "0"}}})
        if self.path == "/pts/v2/payments":
            amount = ((request.get("orderInformation") or {}).get("amountDetails") or {})
            try:
                approved = float(amount.get("totalAmount") or 0) > 0
            except ValueError:
                approved = False
            answer = {"id": digits(22), "clientReferenceInformation": reference, "reconciliationId": digits(16)}
            if approved:
                payments[answer["id"]] = {"amount": float(amount.get("totalAmount")), "refunded": 0.0, "reversed": False}
                answer.update(status="AUTHORIZED", processorInformation={"approvalCode": uuid.uuid4().hex[:6].upper(), "responseCode": "00",
                                                                        "transactionId": digits(15)},
                              orderInformation={"amountDetails": {"authorizedAmount": amount.get("totalAmount"), "currency": amount.get("currency")}})
            else:
                answer.update(status="DECLINED", processorInformation={"responseCode": "13"},
                              errorInformation={"reason": "PROCESSOR_DECLINED", "message": "Decline - invalid amount"})
            return self.answer(201, answer)
        parts = self.path.strip("/").split("/")
        if len(parts) == 5 and parts[:3] == ["pts", "v2", "payments"] and parts[4] in ("refunds", "reversals"):
            payment = payments.get(parts[3])
            details = (request.get("orderInformation") or {}).get("amountDetails") or {}
            try:
                amount = float(details.get("totalAmount") or 0)
            except ValueError:
                amount = 0
            answer = {"id": digits(22), "clientReferenceInformation": reference, "reconciliationId": digits(16)}
            if payment is None or payment["reversed"] or parts[4] == "refunds" and not 0 < amount <= payment["amount"] - payment["refunded"]:
                return self.answer(400, dict(answer, status="INVALID_REQUEST", reason="INVALID_DATA", message="Declined - payment not found or amount not available"))
            if parts[4] == "refunds":
                payment["refunded"] += amount
                return self.answer(201, dict(answer, status="PENDING", refundAmountDetails={"refundAmount": details.get("totalAmount"), "currency": details.get("currency")}))
            payment["reversed"] = True
            return self.answer(201, dict(answer, status="REVERSED", processorInformation={"responseCode": "00"},
                                         reversalAmountDetails={"reversedAmount": str(payment["amount"]), "currency": details.get("currency")}))
        self.answer(404, {"message": "Resource not found"})

    def do_GET(self):
        parts = self.path.strip("/").split("/")
        payment = payments.get(parts[3]) if len(parts) == 4 and parts[:3] == ["pts", "v2", "payments"] else None
        if payment is None:
            return self.answer(404, {"message": "Resource not found"})
        self.answer(200, {"id": parts[3], "status": "REVERSED" if payment["reversed"] else "AUTHORIZED",
                          "orderInformation": {"amountDetails": {"totalAmount": "%.2f" % payment["amount"]}},
                          "refundAmountDetails": {"refundAmount": "%.2f" % payment["refunded"]}})

    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/hal+json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8100), Handler).serve_forever()
