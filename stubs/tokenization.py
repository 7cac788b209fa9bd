#!/usr/bin/env python3
"""Stand-in for the card tokenization service (BraroniaTokenizationServiceUrl), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8107 by default) and keeps in memory merchants, their customers and the
customers' cards. A request is a JSON POST to /<controller>/<action>; a customer's requests carry its merchant's API key
(x-api-key), under which the customer is kept (another key does not see it).
- Tokenization/CreateMerchant makes a merchant account (Id, ApiKey, OperatorId, SecretKey);
- CustomerTokenization/RegisterCustomerWithCardToken makes a customer with its first card (CustomerId, Token);
- CardTokenization/CreateCardToken adds a card to a customer (Token);
- CustomerTokenization/GetSessionForCustomer answers a session of the customer (SessionId, ExpiryDate yyMMddHHmmss, 15 minutes);
- CustomerTokenization/GetAllCardsForCustomer answers its cards (masked, expiry, holder, name, default);
- CardTokenization/UpdateCardToken changes a card's name, expiry or default mark, or deletes it (IsDeleted), and answers it.
A card number must pass the Luhn check; an unknown customer or card is refused (Success false).
"""
import json
import secrets
import sys
import threading
import uuid
from datetime import datetime, timedelta
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

LOCK = threading.Lock()
MERCHANTS = {}
CUSTOMERS = {}


def luhn(number):
    digits = [int(d) for d in number or "" if d.isdigit()]
    if len(digits) < 12 or len(digits) != len(number):
        return False
    return sum(d if i % 2 == 0 else (d * 2 - 9 if d * 2 > 9 else d * 2) for i, d in enumerate(reversed(digits))) % 10 == 0


def shown(card):
    return {"Token": card["Token"], "MaskedCardNumber": card["CardNumber"][:6] + "*" * (len(card["CardNumber"]) - 10) + card["CardNumber"][-4:],
            "ExpDate": card["ExpDate"], "CardHolderName": card["CardHolderName"], "CardAliasName": card["CardAliasName"], "IsDefault": card["IsDefault"]}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        path = self.path.strip("/").split("/")
        action = path[-1]
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        key = self.headers.get("x-api-key") or ""
        with LOCK:
            if action == "CreateMerchant":
                merchant = {"Id": str(uuid.uuid4()), "ApiKey": secrets.token_hex(16), "OperatorId": str(request.get("MID")), "SecretKey": secrets.token_hex(16)}
                MERCHANTS[merchant["ApiKey"]] = merchant
                return self.answer(dict(merchant, Success=True))
            if not key:
                return self.answer({"Success": False, "Message": "Missing API key"})
            if action == "RegisterCustomerWithCardToken":
                customer_id = str(uuid.uuid4())
                CUSTOMERS[customer_id] = {"Key": key, "Cards": {}}
                return self.add_card(customer_id, request)
            customer = CUSTOMERS.get(request.get("CustomerId") or "")
            if customer is None or customer["Key"] != key:
                return self.answer({"Success": False, "Message": "Unknown customer"})
            if action == "CreateCardToken":
                return self.add_card(request["CustomerId"], request)
            if action == "GetSessionForCustomer":
                return self.answer({"Success": True, "SessionId": secrets.token_urlsafe(24),
                                    "ExpiryDate": (datetime.now() + timedelta(minutes=15)).strftime("%y%m%d%H%M%S")})
            if action == "GetAllCardsForCustomer":
                return self.answer({"Success": True, "Cards": [shown(c) for c in customer["Cards"].values()]})
            if action == "UpdateCardToken":
                card = customer["Cards"].get(request.get("Token") or "")
                if card is None:
                    return self.answer({"Success": False, "Message": "Unknown card"})
                if request.get("IsDeleted"):
                    del customer["Cards"][card["Token"]]
                    return self.answer({"Success": True, "Card": shown(card)})
                if request.get("IsDefault"):
                    for other in customer["Cards"].values():
                        other["IsDefault"] = False
                    card["IsDefault"] = True
                card["CardAliasName"] = request.get("CardAliasName") or card["CardAliasName"]
                card["ExpDate"] = request.get("ExpDate") or card["ExpDate"]
                return self.answer({"Success": True, "Card": shown(card)})
        self.answer({"Success": False, "Message": "Unknown action " + action})

    def add_card(self, customer_id, request):
        if not luhn(request.get("CardNumber")):
            return self.answer({"Success": False, "Message": "Invalid card number"})
        cards = CUSTOMERS[customer_id]["Cards"]
        if request.get("IsDefault"):
            for other in cards.values():
                other["IsDefault"] = False
        card = {"Token": secrets.token_hex(16), "CardNumber": request["CardNumber"], "ExpDate": request.get("ExpDate"),
                "CardHolderName": request.get("CardHolderName"), "CardAliasName": request.get("CardAliasName"), "IsDefault": bool(request.get("IsDefault")) or not cards}
        cards[card["Token"]] = card
        self.answer({"Success": True, "CustomerId": customer_id, "Token": card["Token"]})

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
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8107), Handler).serve_forever()
