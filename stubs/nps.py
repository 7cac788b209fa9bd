#!/usr/bin/env python3
"""Stand-in for the NPS and NPG hosts (ISO 8583 over TCP), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8097 by default). Each message is its length in four digits,
then the type, the bitmap in hex (a secondary one where field 1 is set) and the fields: fixed ones at their length
(3, 4, 7, 11, 12, 13, 37, 38, 39, 41, 42, 49, 70), the others with their length in two digits.
It answers each request from what it carries: a network request (0800, or NPG's 1804) with 0810 (1814) and
response code 00, echoing its fields; a financial request (0100, 0200, 0400, 0420, or NPG's 1100, 1200, 1420) with
the response type, its fields, an authorization code and response code 00 where the amount (field 4) is above zero,
else 13 (invalid amount); a batch upload (0320) with 0330 and 00 where it names its card (2), amount (4) and trace
number (11), else 30. It prints the type of each message it takes.
"""
import socketserver
import sys
import uuid

FIXED = {3: 6, 4: 12, 7: 10, 11: 6, 12: 6, 13: 4, 37: 12, 38: 6, 39: 2, 41: 8, 42: 15, 49: 3, 70: 3}


def parse(text):
    mti, bitmap, position = text[:4], text[4:20], 20
    if int(bitmap[0], 16) & 8:
        bitmap, position = bitmap + text[20:36], 36
    fields = {}
    for field in range(2, len(bitmap) * 4 + 1):
        if not int(bitmap[(field - 1) // 4], 16) & (8 >> ((field - 1) % 4)):
            continue
        length = FIXED.get(field)
        if length is None:
            length, position = int(text[position:position + 2]), position + 2
        fields[field], position = text[position:position + length], position + length
    return mti, fields


def build(mti, fields):
    size = 128 if any(f > 64 for f in fields) else 64
    bits = ["0"] * size
    bits[0] = "1" if size == 128 else "0"
    for field in fields:
        bits[field - 1] = "1"
    bitmap = "".join("%X" % int("".join(bits[i:i + 4]), 2) for i in range(0, size, 4))
    body = "".join(value.rjust(FIXED[f], "0")[:FIXED[f]] if f in FIXED else "%02d%s" % (len(value), value)
                   for f, value in sorted(fields.items()))
    return mti + bitmap + body


class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        while True:
            header = self.read(4)
            if not header:
                return
            mti, fields = parse(self.read(int(header)).decode("ascii"))
            print(mti, flush=True)
            answer = dict(fields)
            if mti in ("0800", "1804"):
                answer[39] = "00"
            elif mti == "0320":
                # a batch upload's transaction: taken (00) where it names its card, amount and trace number, else 30 (format error)
                answer[39] = "00" if all(fields.get(f) for f in (2, 4, 11)) else "30"
            elif mti in ("0100", "0200", "0400", "0420", "1100", "1200", "1420"):
                approved = int(fields.get(4, "0") or "0") > 0
                answer[39] = "00" if approved else "13"
                if approved and mti in ("0100", "0200", "1100", "1200"):
                    answer[38] = uuid.uuid4().hex[:6].upper()
            else:
                continue
            reply = build(mti[:2] + str(int(mti[2]) + 1) + mti[3], answer).encode("ascii")
            self.request.sendall(b"%04d" % len(reply) + reply)

    def read(self, length):
        data = b""
        while len(data) < length:
            chunk = self.request.recv(length - len(data))
            if not chunk:
                return None
            data += chunk
        return data


if __name__ == "__main__":
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8097), Handler).serve_forever()
