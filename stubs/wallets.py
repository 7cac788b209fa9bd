#!/usr/bin/env python3
"""Stand-in for the wallet providers' session services that the pay-link service asks, which can't be had here: Apple Pay's
(the host of the format TXN_ApplePay_API) and Samsung Pay's online payment service (TXN_Samsung_API). Both hosts point at it
(ServerIp1 127.0.0.1, ServerPort1 8106 by default, the first argument); their communicators post JSON to /<communicator>.
- POST /ApplePayCommunicator, ApplePayTransactionType 1 (AccountSetup): registers a merchant identifier's domains;
  2 (StartSession): a merchant session for a merchant identifier, at a validation URL of Apple's (https://...apple.com/...),
  for the page's domain (initiativeContext), as Apple's service answers it (epoch timestamp, expiry, session id, nonce,
  merchant identifier, domain, display name, signature); a missing identifier or domain, or another URL, is refused (400).
- POST /SamsungCommunicator opens a Samsung Pay transaction for a service id, an order number and a total above zero
  (resultCode 0, its id, its page /samsung/<id>, the key the card is encrypted with); anything else is refused (resultCode 1).
- GET /samsung/<id> answers the transaction as kept.
"""
import base64
import json
import secrets
import sys
import time
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse

DOMAINS = {}
SAMSUNG = {}
KEY = {"keyId": "ref-" + uuid.uuid4().hex[:8], "mod": base64.b64encode(secrets.token_bytes(256)).decode(), "exp": "AQAB"}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        communicator = self.path.strip("/").split("/")[0]
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        if communicator == "ApplePayCommunicator":
            return self.apple_pay(request)
        if communicator == "SamsungCommunicator":
            return self.samsung_pay(request)
        self.answer(404, {"Message": "Unknown communicator " + communicator})

    def apple_pay(self, request):
        kind = request.get("ApplePayTransactionType")
        if kind == 1:
            identifier = request.get("InternalMerchantIdentifier")
            if not identifier:
                return self.answer(400, {"statusMessage": "Missing merchant identifier"})
            DOMAINS.setdefault(identifier, set()).update(request.get("DomainNames") or [])
            return self.answer(200, {"merchantIdentifier": identifier, "domainNames": sorted(DOMAINS[identifier])})
        url = urlparse(request.get("ValidationURL") or "")
        if url.scheme != "https" or not (url.hostname or "").endswith("apple.com"):
            return self.answer(400, {"statusMessage": "Invalid validation URL"})
        if not request.get("merchantIdentifier") or not request.get("initiativeContext"):
            return self.answer(400, {"statusMessage": "Missing merchant identifier or domain"})
        now = int(time.time() * 1000)
        self.answer(200, {"epochTimestamp": now, "expiresAt": now + 3600 * 1000, "merchantSessionIdentifier": "SSH" + uuid.uuid4().hex.upper(),
                          "nonce": secrets.token_hex(4), "merchantIdentifier": request["merchantIdentifier"], "domainName": request["initiativeContext"],
                          "displayName": request.get("displayName"), "signature": base64.b64encode(secrets.token_bytes(64)).decode()})

    def samsung_pay(self, request):
        try:
            total = float(request.get("total") or 0)
        except ValueError:
            total = 0
        if not request.get("serviceId") or not request.get("orderNumber") or total <= 0:
            return self.answer(200, {"resultCode": "1", "resultMessage": "serviceId, orderNumber and a total above zero are required"})
        transaction_id = uuid.uuid4().hex[:20]
        SAMSUNG[transaction_id] = dict(request, id=transaction_id)
        host = "http://%s:%s" % self.server.server_address
        self.answer(200, {"resultCode": "0", "resultMessage": "SUCCESS", "id": transaction_id, "href": host + "/samsung/" + transaction_id, "encInfo": KEY})

    def do_GET(self):
        transaction = SAMSUNG.get(self.path.rstrip("/").split("/")[-1])
        self.answer(200 if transaction else 404, transaction or {"resultCode": "1", "resultMessage": "No such transaction"})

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
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8106), Handler).serve_forever()
