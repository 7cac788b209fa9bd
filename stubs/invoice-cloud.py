#!/usr/bin/env python3
"""Stand-in for the invoice cloud (the pay-link orders service), which can't be had here.

It listens on 127.0.0.1 (port from the first argument, 8099 by default) and keeps its orders in memory.
A POST to /<service> is a request to that service (InvoiceCloudCommunicatorServices), answered as JSON with
the field names of the C# Ex/External responses:
  InitiateOrderExternal   makes an order from the request (id, order key, URL /pay/<key>, status "Not Paid")
  OrdersSearchEx          the merchant's orders, filtered where a filter is given, one page of them
  FetchOrderDetails       one order, by OrderId or POID or OrderKey (also as GetOrderDetailsExternal, OrderDetailsInq,
                          OrderDetailInq)
  OrderPaymentsSearchEx   the order's payments (those ConfirmPaymentOrderEx recorded)
  CancelPaymentOrder      marks the order cancelled (a paid one can't be)
  CancelPaymentOrderEx    gives the order the request's Status (1 not paid, 2 paid, 3 cancelled)
  ConfirmPaymentOrderEx   records a payment of the order (PaymentRefNumber) and marks it paid
  SendReminder            answers that the reminder was sent (nothing is sent)
  ResendNotification      the same for the order's key, to the notification value given (else the order's); answered as the
                          merchant's ResendOrderNotification reads it (Success 0 sent, 2 refused, with its Errors)
  FetchMerchantDashboard  counts and totals of the merchant's orders
  OrderStatusInqEx        an order's status (its code and name), key, currency and merchant reference (BillerRefNumber)
  FetchInvoiceEx          an invoice: the merchant's order not paid whose BillerRefNumber is the invoice number (its amount,
                          where one is asked, must be the order's); its references are the order's id, key and payer
  NotifyInvoice           records the payment of such an invoice (TransactionRefNo; a StatusCode other than 0 records
                          nothing) and marks its order paid; answers what to display and the order's key as extra information
GET /pay/<key> answers the order as its payer opens it (the first opening is kept as OpenedOn).
"""
import datetime
import json
import sys
import threading
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

NOT_PAID, PAID, CANCELLED = 1, 2, 3
STATUS_NAMES = {NOT_PAID: "Not Paid", PAID: "Paid", CANCELLED: "Cancelled"}

port = int(sys.argv[1]) if len(sys.argv) > 1 else 8099
orders = []
payments = {}
lock = threading.Lock()


def now():
    return datetime.datetime.now().isoformat(timespec="seconds")


def same(a, b):
    try:
        return float(a) == float(b)
    except (TypeError, ValueError):
        return False


def failure(message):
    return {"Success": False, "Message": message}


def find(request, merchant_id=None):
    order_id = request.get("OrderId") or request.get("POID") or request.get("Id")
    key = request.get("OrderKey")
    for order in orders:
        if (order_id and same(order["Id"], order_id)) or (key and order["OrderKey"] == key):
            if merchant_id is None or same(order["MerchantId"], merchant_id):
                return order
    return None


def set_status(order, status):
    order["OrderStatusId"] = status
    order["OrderStatus"] = STATUS_NAMES[status]


def initiate_order(request):
    if not request.get("MerchantId") or not request.get("TerminalId") or not request.get("Amount"):
        return failure("Merchant, terminal and amount are required")
    with lock:
        key = uuid.uuid4().hex
        order = {
            "Id": len(orders) + 1,
            "OrderKey": key,
            "OrderURL": "http://127.0.0.1:%d/pay/%s" % (port, key),
            "CreationTime": now(),
            "InsertionDate": request.get("InsertionDateTime") or now(),
            "OpenedOn": None,
            "PreferredDate": None,
            "PayerAddress": None,
            "IsPaid": False,
            "NumberOfPayment": 0,
            "NotificationMethod": request.get("NotificationMethod") or 0,
            "PaymentMethod": request.get("PaymentMethod") or 0,
        }
        for field in ("Amount", "Currency", "BillerRefNumber", "CallBackURL", "ExpiryDateTime", "Description", "Notes",
                      "MaxNumberOfPayment", "MerchantId", "MerchantName", "TerminalId", "TerminalPublicKey",
                      "NotificationValue", "PayerName", "IsTahweel", "IsmVisa", "IsCard"):
            order[field] = request.get(field)
        order["MaxNumberOfPayment"] = order["MaxNumberOfPayment"] or 0
        set_status(order, NOT_PAID)
        orders.append(order)
        payments[order["Id"]] = []
    return {"Success": True, "Message": None, "OrderId": order["Id"], "OrderKey": key, "OrderURL": order["OrderURL"],
            "OrderStatus": order["OrderStatus"], "MaxNumberOfPayment": order["MaxNumberOfPayment"]}


def search_row(order):
    return {
        "Id": order["Id"], "OrderKey": order["OrderKey"], "Amount": order["Amount"],
        "FormatedAmount": "%.2f" % float(order["Amount"] or 0), "BillerRefNumber": order["BillerRefNumber"],
        "PayerName": order["PayerName"], "PaymentMethod": order["PaymentMethod"], "TerminalId": order["TerminalId"],
        "InsertionDateTime": order["InsertionDate"], "DateTimeFirstlyOpened": order["OpenedOn"],
        "OrderStatusId": order["OrderStatusId"], "OrderStatus": order["OrderStatus"],
        "MaxNumberOfPayment": order["MaxNumberOfPayment"], "NumberOfPayment": order["NumberOfPayment"],
    }


def orders_search(request):
    rows = [search_row(o) for o in orders if same(o["MerchantId"], request.get("MerchantId"))]
    if request.get("TerminalId"):
        rows = [r for r in rows if same(r["TerminalId"], request["TerminalId"])]
    if request.get("InsertionDateFrom"):
        rows = [r for r in rows if (r["InsertionDateTime"] or "")[:19] >= request["InsertionDateFrom"][:19]]
    if request.get("InsertionDateTo"):
        rows = [r for r in rows if (r["InsertionDateTime"] or "")[:19] <= request["InsertionDateTo"][:19]]
    if request.get("PaymentStatus"):
        rows = [r for r in rows if r["OrderStatusId"] == request["PaymentStatus"]]
    if request.get("MerchantReference"):
        rows = [r for r in rows if request["MerchantReference"] in (r["BillerRefNumber"] or "")]
    column = request.get("SortCol") if rows and request.get("SortCol") in rows[0] else "Id"
    descending = (request.get("SortDir") or ("desc" if column == "Id" else "asc")).lower().startswith("desc")
    rows.sort(key=lambda r: (r[column] is None, r[column] if r[column] is not None else 0), reverse=descending)
    size = request.get("PageSize") or len(rows)
    page = max(request.get("CurrentPage") or 1, 1)
    return {"Success": True, "Message": None, "TotalCount": len(rows), "OrdersList": rows[(page - 1) * size:page * size]}


def fetch_order_details(request):
    order = find(request)
    if order is None:
        return failure("Order not found")
    answer = dict(order)
    answer.update({"Success": True, "Message": None})
    return answer


def order_payments_search(request):
    order = find({"Id": request.get("Id")}, request.get("MerchantId"))
    if order is None:
        return failure("Order not found")
    return {"Success": True, "Message": None, "OrderPaymentsList": payments[order["Id"]]}


def cancel_payment_order(request):
    order = find(request)
    if order is None:
        return failure("Order not found")
    if order["IsPaid"]:
        return failure("A paid order can't be cancelled")
    set_status(order, CANCELLED)
    return {"Success": True, "Message": "Order %s cancelled" % order["Id"], "OrderId": order["Id"],
            "OrderKey": order["OrderKey"], "OrderStatusId": order["OrderStatusId"], "OrderStatus": order["OrderStatus"]}


def change_order_status(request):
    order = find(request)
    if order is None:
        return failure("Order not found")
    if request.get("Status") not in STATUS_NAMES:
        return failure("Unknown status")
    set_status(order, request["Status"])
    order["IsPaid"] = order["OrderStatusId"] == PAID
    return {"Success": True, "Message": None}


def confirm_payment(request):
    order = find(request)
    if order is None:
        return failure("Order not found")
    if order["OrderStatusId"] == CANCELLED:
        return failure("The order is cancelled")
    with lock:
        order["NumberOfPayment"] += 1
        payments[order["Id"]].append({"Id": sum(len(p) for p in payments.values()) + 1, "OrderId": order["Id"], "TransactionDateTime": now(),
                                      "Amount": order["Amount"], "CurrencyId": order["Currency"], "PaymentMethod": order["PaymentMethod"],
                                      "TransactionReference": request.get("PaymentRefNumber"), "Status": "Paid"})
        set_status(order, PAID)
        order["IsPaid"] = True
    return {"Success": True, "Message": None}


def order_status_inquiry(request):
    order = find({"OrderId": request.get("OrderId")})
    if order is None:
        return failure("Order not found")
    return {"Success": True, "Message": None, "OrderStatusCode": order["OrderStatusId"], "OrderStatus": order["OrderStatus"],
            "OrderKey": order["OrderKey"], "OrderCurrency": int(float(order["Currency"] or 0)), "MerchantReference": order["BillerRefNumber"]}


def find_invoice(request):
    number = request.get("InvoiceNumber")
    for order in orders:
        if number and order["BillerRefNumber"] == number and same(order["MerchantId"], request.get("MerchantId")):
            return order
    return None


def fetch_invoice(request):
    order = find_invoice(request)
    if order is None:
        return failure("Invoice not found")
    if order["OrderStatusId"] != NOT_PAID:
        return failure("The invoice is " + order["OrderStatus"])
    if request.get("Amount") and not same(request["Amount"], order["Amount"]):
        return failure("The invoice's amount is %s" % order["Amount"])
    return {"Success": True, "Message": None, "Reference1": str(order["Id"]), "Reference2": order["OrderKey"], "Reference3": order["PayerName"]}


def notify_invoice(request):
    order = find_invoice(request)
    if order is None:
        return failure("Invoice not found")
    if request.get("StatusCode") not in (0, None):
        return {"Success": True, "Message": None, "InvoiceNumber": order["BillerRefNumber"], "ExtraInformation": None, "DisplayData": "Not paid"}
    if order["OrderStatusId"] != NOT_PAID:
        return failure("The invoice is " + order["OrderStatus"])
    confirm_payment({"OrderId": order["Id"], "PaymentRefNumber": request.get("TransactionRefNo")})
    return {"Success": True, "Message": None, "InvoiceNumber": order["BillerRefNumber"], "ExtraInformation": order["OrderKey"],
            "DisplayData": "Invoice %s paid: %s" % (order["BillerRefNumber"], order["Amount"])}


def send_reminder(request):
    order = find({"OrderKey": request.get("OrderKey")}, request.get("MerchantId"))
    if order is None:
        return failure("Order not found")
    if order["OrderStatusId"] != NOT_PAID:
        return failure("The order is " + order["OrderStatus"])
    return {"Success": True, "Message": "Reminder sent to %s" % order["NotificationValue"]}


def resend_notification(request):
    answer = send_reminder(request)
    if answer["Success"] and request.get("NotificationValue"):
        answer["Message"] = "Reminder sent to %s" % request["NotificationValue"]
    return {"Success": 0 if answer["Success"] else 2, "Errors": None if answer["Success"] else [answer["Message"]], "Message": answer["Message"]}


def fetch_merchant_dashboard(request):
    mine = [o for o in orders if same(o["MerchantId"], request.get("MerchantId"))
            and (not request.get("TerminalId") or same(o["TerminalId"], request["TerminalId"]))]
    paid = [o for o in mine if o["IsPaid"]]
    not_paid = [o for o in mine if o["OrderStatusId"] == NOT_PAID]
    return {"Success": True, "Message": None, "TotalCountInvoices": len(mine),
            "TotalCountPaid": len(paid), "TotalAmountPaid": sum(float(o["Amount"] or 0) for o in paid),
            "TotalCountNotPaid": len(not_paid), "TotalAmountNotPaid": sum(float(o["Amount"] or 0) for o in not_paid)}


services = {
    "InitiateOrderExternal": initiate_order,
    "OrdersSearchEx": orders_search,
    "FetchOrderDetails": fetch_order_details,
    "GetOrderDetailsExternal": fetch_order_details,
    "OrderDetailsInq": fetch_order_details,
    "OrderDetailInq": fetch_order_details,
    "OrderStatusInqEx": order_status_inquiry,
    "FetchInvoiceEx": fetch_invoice,
    "NotifyInvoice": notify_invoice,
    "CancelPaymentOrderEx": change_order_status,
    "ConfirmPaymentOrderEx": confirm_payment,
    "OrderPaymentsSearchEx": order_payments_search,
    "CancelPaymentOrder": cancel_payment_order,
    "SendReminder": send_reminder,
    "FetchMerchantDashboard": fetch_merchant_dashboard,
    "Initiate_Order": initiate_order,
    "OrdersSearch": orders_search,
    "OrderPaymentsSearch": order_payments_search,
    "FetchPaymentOrderDetails": fetch_order_details,
    "ResendNotification": resend_notification,
}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        service = services.get(self.path.rstrip("/").split("/")[-1])
        if service is None:
            self.answer(404, failure("No such service"))
            return
        length = int(self.headers.get("Content-Length") or 0)
        self.answer(200, service(json.loads(self.rfile.read(length) or b"{}")))

    def do_GET(self):
        parts = self.path.strip("/").split("/")
        order = find({"OrderKey": parts[-1]}) if len(parts) == 2 and parts[0] == "pay" else None
        if order is None:
            self.answer(404, failure("Order not found"))
            return
        order["OpenedOn"] = order["OpenedOn"] or now()
        self.answer(200, order)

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
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
