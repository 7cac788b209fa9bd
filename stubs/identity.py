#!/usr/bin/env python3
"""Stand-in for the identity (sign-in) service that checks the API tokens of the pay-link service's callers
(IdentityServiceUrl), which is not rebuilt here.

It listens on 127.0.0.1 (port from the first argument, 8104 by default) and keeps in memory the tokens it gives:
- POST /Token {"MerchantId": ..., "TerminalId": ...} gives a caller a new bearer token for that merchant's terminal
  ({"Success": true, "AccessToken": ..., "TokenType": "Bearer", "ExpiresIn": seconds});
- POST /CheckToken {"AuthToken": "Bearer <token>"} (IdentityCommunicator's CheckToken) answers whether it is a token it gave
  and that has not expired, and for which merchant and terminal ({"Success": true, "IsValid": ..., "MerchantId": ..., "TerminalId": ...});
  any other token is refused (IsValid false).
"""
import json
import secrets
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

LIFETIME = 3600
TOKENS = {}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        action = self.path.rstrip("/").split("/")[-1]
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        if action == "Token":
            if not request.get("MerchantId") or not request.get("TerminalId"):
                return self.answer(400, {"Success": False, "Message": "MerchantId and TerminalId are required"})
            token = secrets.token_urlsafe(32)
            TOKENS[token] = {"MerchantId": str(request["MerchantId"]), "TerminalId": str(request["TerminalId"]), "Expires": time.time() + LIFETIME}
            return self.answer(200, {"Success": True, "AccessToken": token, "TokenType": "Bearer", "ExpiresIn": LIFETIME})
        if action == "CheckToken":
            header = request.get("AuthToken") or ""
            token = header[7:] if header.lower().startswith("bearer ") else header
            given = TOKENS.get(token)
            if given is None or given["Expires"] < time.time():
                return self.answer(200, {"Success": True, "IsValid": False, "MerchantId": None, "TerminalId": None})
            return self.answer(200, {"Success": True, "IsValid": True, "MerchantId": given["MerchantId"], "TerminalId": given["TerminalId"]})
        self.answer(404, {"Success": False, "Message": "Unknown action " + action})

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
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8104), Handler).serve_forever()
