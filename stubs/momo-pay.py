#!/usr/bin/env python3
"""Stand-in for MTN MoMo Pay (the MoMo Open API), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8096 by default) and keeps what it is sent in memory:
- POST /v1_0/apiuser (X-Reference-Id) makes an API user (201); POST /v1_0/apiuser/<user>/apikey gives it a key (201);
- POST /<product>/token/ with that user and key (Basic) answers an access token;
- POST /collection/v1_0/bc-authorize (login_hint) answers an auth_req_id, POST /collection/oauth2/token/ turns it
  into a merchant's token, and GET /collection/oauth2/v1_0/userinfo answers who that token belongs to; as MoMo does once the
  merchant authorized the request, it then posts {"auth_req_id": ...} (JSON) to the request's X-Callback-Url (where that is an
  http address);
- POST /collection/v1_0/requesttopay, /disbursement/v1_0/transfer and /disbursement/v1_0/refund with a token it
  gave and an X-Reference-Id are accepted (202); a GET of the same path with the reference id answers it with its
  status: SUCCESSFUL where the amount is above zero, else FAILED. Without a known token it answers 401.
"""
import base64
import json
import sys
import threading
import time
import uuid
import urllib.request
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

USERS, TOKENS, AUTH_REQUESTS, PAYMENTS = {}, {}, {}, {}


def call_back(url, auth_req_id):
    """The merchant authorized the request (a few seconds later, as a person does on a phone): MoMo calls the client's
    callback address with the request's id"""
    time.sleep(3)
    try:
        request = urllib.request.Request(url, data=json.dumps({"auth_req_id": auth_req_id}).encode(),
                                         headers={"Content-Type": "application/json"}, method="POST")
        urllib.request.urlopen(request, timeout=30).read()
    except Exception as error:  # the client's answer does not change the authorization
        print("callback to %s failed: %s" % (url, error), flush=True)
PAYMENT_PATHS = ("/collection/v1_0/requesttopay", "/disbursement/v1_0/transfer", "/disbursement/v1_0/refund")


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body=None):
        data = json.dumps(body).encode() if body is not None else b""
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def body(self):
        return self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode()

    def credentials(self):
        kind, _, value = (self.headers.get("Authorization") or "").partition(" ")
        return kind, value

    def basic_user(self):
        kind, value = self.credentials()
        if kind != "Basic":
            return None
        user, _, key = base64.b64decode(value).decode().partition(":")
        return user if user in USERS and USERS[user] == key else None

    def token_owner(self):
        kind, value = self.credentials()
        return TOKENS.get(value) if kind == "Bearer" else None

    def issue_token(self, owner):
        token = uuid.uuid4().hex
        TOKENS[token] = owner
        return {"access_token": token, "token_type": "access_token", "expires_in": 3600}

    def do_POST(self):
        path = self.path.split("?")[0].rstrip("/")
        text = self.body()
        if path == "/v1_0/apiuser":
            USERS[self.headers.get("X-Reference-Id")] = None
            return self.answer(201)
        if path.startswith("/v1_0/apiuser/") and path.endswith("/apikey"):
            user = path.split("/")[3]
            if user not in USERS:
                return self.answer(404, {"code": "NOT_FOUND", "message": "Requested resource was not found."})
            USERS[user] = uuid.uuid4().hex
            return self.answer(201, {"apiKey": USERS[user]})
        if path.endswith("/oauth2/token"):
            form = parse_qs(text)
            msisdn = AUTH_REQUESTS.get((form.get("auth_req_id") or [""])[0])
            if not self.basic_user() or msisdn is None:
                return self.answer(401, {"error": "invalid_grant"})
            return self.answer(200, dict(self.issue_token({"msisdn": msisdn}), scope="profile"))
        if path.endswith("/token"):
            user = self.basic_user()
            return self.answer(200, self.issue_token({"user": user})) if user else self.answer(401, {"error": "login_failed"})
        if self.token_owner() is None:
            return self.answer(401, {"code": "UNAUTHORIZED", "message": "Access token is missing or invalid."})
        if path.endswith("/bc-authorize"):
            hint = (parse_qs(text).get("login_hint") or [""])[0]
            auth_req_id = uuid.uuid4().hex
            AUTH_REQUESTS[auth_req_id] = hint.replace("ID:", "").replace("/MSISDN", "")
            callback = self.headers.get("X-Callback-Url") or ""
            if callback.startswith("http://") or callback.startswith("https://"):
                threading.Thread(target=call_back, args=(callback, auth_req_id), daemon=True).start()
            return self.answer(200, {"auth_req_id": auth_req_id, "interval": 5, "expires_in": 3600})
        if path in PAYMENT_PATHS:
            reference = self.headers.get("X-Reference-Id")
            if not reference or reference in PAYMENTS:
                return self.answer(409, {"code": "RESOURCE_ALREADY_EXIST", "message": "Duplicated reference id."})
            request = json.loads(text or "{}")
            try:
                approved = float(request.get("amount") or 0) > 0
            except ValueError:
                approved = False
            request["status"] = "SUCCESSFUL" if approved else "FAILED"
            if approved:
                request["financialTransactionId"] = str(uuid.uuid4().int)[:9]
            else:
                request["reason"] = "PAYER_LIMIT_REACHED_OR_NOT_ALLOWED"
            PAYMENTS[reference] = (path, request)
            return self.answer(202)
        return self.answer(404, {"code": "NOT_FOUND", "message": "Requested resource was not found."})

    def do_GET(self):
        path = self.path.split("?")[0].rstrip("/")
        owner = self.token_owner()
        if owner is None:
            return self.answer(401, {"code": "UNAUTHORIZED", "message": "Access token is missing or invalid."})
        if path.endswith("/oauth2/v1_0/userinfo"):
            msisdn = owner.get("msisdn")
            return self.answer(200, {"sub": msisdn, "phone_number": msisdn}) if msisdn else self.answer(403, {"error": "not a merchant's token"})
        base, _, reference = path.rpartition("/")
        payment = PAYMENTS.get(reference)
        if base not in PAYMENT_PATHS or payment is None or payment[0] != base:
            return self.answer(404, {"code": "RESOURCE_NOT_FOUND", "message": "Requested resource was not found."})
        return self.answer(200, payment[1])


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8096
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
