#!/usr/bin/env python3
"""Stand-in for the BEE biller (its billers' services list), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8103 by default) and keeps in memory the services it is given,
each change raising its list version:
  POST /services       adds a service, or changes the one with its Id (BillerId, BillerName, Name, IsFixedAmount, Amount);
                       a biller and a name are required; answers the service with its Id and the version it came with
  POST /ServicesList   the services changed since the request's ListVersion (all from 0), and the current version
  POST /BillerServices the services of the request's BillerId (a biller it does not know is refused)
Answers carry Success and Message, as the back end's BEE messages read them.
"""
import json
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

services = {}
state = {"version": 0}
lock = threading.Lock()


def failure(message):
    return {"Success": False, "Message": message}


def save_service(request):
    if not request.get("BillerId") or not request.get("Name"):
        return failure("A biller and a name are required")
    with lock:
        state["version"] += 1
        service_id = request.get("Id") if request.get("Id") in services else max(services, default=0) + 1
        service = {"Id": service_id, "BillerId": request["BillerId"], "BillerName": request.get("BillerName"), "Name": request["Name"],
                   "IsFixedAmount": bool(request.get("IsFixedAmount")), "Amount": request.get("Amount") or 0, "Version": state["version"]}
        services[service_id] = service
    answer = dict(service)
    answer.update({"Success": True, "Message": None})
    return answer


def services_list(request):
    since = request.get("ListVersion") or 0
    changed = sorted((s for s in services.values() if s["Version"] > since), key=lambda s: s["Id"])
    return {"Success": True, "Message": None, "ListVersion": state["version"], "Services": changed}


def biller_services(request):
    mine = sorted((s for s in services.values() if s["BillerId"] == request.get("BillerId")), key=lambda s: s["Id"])
    if not mine:
        return failure("Unknown biller")
    return {"Success": True, "Message": None, "Services": mine}


routes = {"/services": save_service, "/ServicesList": services_list, "/BillerServices": biller_services}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        route = routes.get(self.path.rstrip("/"))
        if route is None:
            self.answer(404, failure("No such service"))
            return
        length = int(self.headers.get("Content-Length") or 0)
        self.answer(200, route(json.loads(self.rfile.read(length) or b"{}")))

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
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8103), Handler).serve_forever()
