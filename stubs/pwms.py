#!/usr/bin/env python3
"""Stand-in for the PWMS wallet system, which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8094 by default). A POST to /pwms/<action> is a request
to that action: a merchant that it registers gets a wallet merchant id made of the bank's and its own id,
a deposit or refund the next number of its wallet transactions;
the stand-in keeps no wallets and no logs of its own, so it answers each action as taken, with
the request's own fields echoed back, and with empty lists for the log searches (GetCommunicationLogs, GetExceptionLogs).
A merchant transfer that it starts (StartMerchantTransfer) is a wallet transaction whose QR code it composes from the
request (EMVCo merchant-presented: the merchant's ids, category, amount, name and city, the reference); the requests to
pay that it sends (SendRequestToPay) it keeps: GET /requests?to=<mobile> lists those sent to a mobile.
A transfer from a customer's wallet that it starts (StartOTPTransfer: the mobile, the merchant, an amount above zero) is the
next wallet transaction, waiting for the six-digit OTP that it sends the customer (GET /otps?to=<mobile> lists the texts
sent to a mobile); ConfirmOTPTransfer with that OTP does the transfer (once) and answers its reference, a wrong OTP is refused.
"""
import json
import random
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse


def tlv(tag, value):
    value = str(value)
    return "%s%02d%s" % (tag, len(value), value)


def crc16(data):
    crc = 0xFFFF
    for byte in data.encode():
        crc ^= byte << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021) if crc & 0x8000 else crc << 1
            crc &= 0xFFFF
    return "%04X" % crc


def merchant_qr(request):
    """The EMVCo merchant-presented QR payload of a merchant transfer"""
    payload = tlv("00", "01") + tlv("01", "12") + tlv("26", tlv("00", "EG.TAHWEEL") + tlv("01", request.get("MID") or "") + tlv("02", request.get("TID") or ""))
    payload += tlv("52", request.get("MerchantCategoryCode") or "0000") + tlv("53", "818")
    if request.get("Amount"):
        payload += tlv("54", "%.2f" % float(request["Amount"]))
    payload += tlv("58", request.get("CountryCode") or "EG") + tlv("59", (request.get("MerchantName") or "")[:25]) + tlv("60", (request.get("MerchantCity") or "Cairo")[:15])
    payload += tlv("62", tlv("05", request.get("ReferenceNumber") or "") + tlv("03", request.get("StoreLabel") or ""))
    payload += "6304"
    return payload + crc16(payload)


class Handler(BaseHTTPRequestHandler):
    transactions = 0
    requests_to_pay = []
    otp_transfers = {}
    otp_texts = []

    def do_GET(self):
        url = urlparse(self.path)
        to = parse_qs(url.query).get("to", [None])[0]
        if url.path.rstrip("/") == "/otps":
            self.answer([t["Text"] for t in Handler.otp_texts if to is None or t["To"] == to])
            return
        self.answer([r for r in Handler.requests_to_pay if to is None or r.get("To") == to])

    @staticmethod
    def start_otp_transfer(request, answer):
        if not request.get("CustomerMobile") or not request.get("MID") or not float(request.get("Amount") or 0) > 0:
            answer.update({"Success": False, "Message": "A customer mobile, a merchant and an amount are required"})
            return
        Handler.transactions += 1
        otp = "%06d" % random.randint(0, 999999)
        Handler.otp_transfers[Handler.transactions] = {"OTP": otp, "Request": request, "Done": False}
        Handler.otp_texts.append({"To": request["CustomerMobile"], "Text": "Your OTP for paying %.2f to merchant %s is %s"
                                  % (float(request["Amount"]), request["MID"], otp)})
        answer["TxnId"] = Handler.transactions

    @staticmethod
    def confirm_otp_transfer(request, answer):
        transfer = Handler.otp_transfers.get(int(request.get("TxnId") or 0))
        if transfer is None or transfer["Done"]:
            answer.update({"Success": False, "Message": "No transfer waits under this transaction"})
        elif transfer["OTP"] != request.get("OTP"):
            answer.update({"Success": False, "Message": "Wrong OTP"})
        else:
            transfer["Done"] = True
            answer["ExternalTxnId"] = "OTP" + str(request["TxnId"])

    def do_POST(self):
        action = self.path.rstrip("/").split("/")[-1]
        length = int(self.headers.get("Content-Length") or 0)
        request = json.loads(self.rfile.read(length) or b"{}")
        answer = dict(request)
        answer.update({"Success": True, "Message": None, "Action": action})
        if action == "RegisterMerchant":
            # the wallet system's own id of the merchant that it registers
            answer["MerchantIdTahweel"] = "TW" + str(request.get("TahweelBankId") or 0) + str(request.get("MID") or "")
        if action in ("Deposit_EX", "ConfirmRefundTransfer", "StartMerchantTransfer"):
            # the wallet transaction that the deposit, refund or merchant transfer makes
            Handler.transactions += 1
            answer["TxnId" if action == "Deposit_EX" else "ExternalTxnId"] = str(Handler.transactions)
        if action == "StartMerchantTransfer":
            answer.update({"TxnId": Handler.transactions, "ISOQR": merchant_qr(request)})
        if action == "StartOTPTransfer":
            Handler.start_otp_transfer(request, answer)
        if action == "ConfirmOTPTransfer":
            Handler.confirm_otp_transfer(request, answer)
        if action == "SendRequestToPay":
            Handler.requests_to_pay.append(request)
        if action in ("GetCommunicationLogs", "GetExceptionLogs"):
            answer.update({"TotalCount": 0, "Logs": []})
        self.answer(answer)

    def answer(self, answer):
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
