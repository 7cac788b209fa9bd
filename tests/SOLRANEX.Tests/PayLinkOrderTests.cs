/*
 * xUnit tests that post signed requests to the host's pay-link service and check orders, pushed
 * orders, invoices, receipts and QR codes end to end. NewShop inserts a fresh bank, configuration,
 * wallet, merchant and pay-link terminal for each test, so counts and searches see only that
 * test's rows. Signed stamps the merchant and terminal ids and a timestamp on a request and
 * computes its secure hash with the plain secret, whose encrypted form is stored on the merchant.
 * NewOrder and StoredSale add the orders and sales the tests act on, and Succeeded fails with the
 * whole serialized response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages.PayLink;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// The pay-link service's orders, pushed orders, invoices, receipts and QR codes from the host (opened as
    /// PayLink.PayLinkService, its namespace's last part and its name), as the pay-link page, the merchant app or an
    /// integrator calls them with the merchant's secret key; orders and invoices live in the invoice cloud's stand-in
    /// </summary>
    public class PayLinkOrderTests
    {
        /// <summary>
        /// The service path in the form Users.Post expects; every call in these tests goes to this
        /// service.
        /// </summary>
        private const string PayLink = "PayLink.PayLinkService";
        private const string Secret = "pay-link-secret";
        /// <summary>
        /// Shared random source for ids, phone numbers and timestamp suffixes, so values from
        /// different runs are unlikely to collide.
        /// </summary>
        private static readonly Random Numbers = new Random();

        static PayLinkOrderTests()
        {
            // RunClassConstructor runs the Users static constructor at most once, so it has
            // finished before any test here posts.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the host and the stand-ins
        }

        private class Shop
        {
            public Merchant Merchant;
            public Terminal Terminal;
        }

        /// <summary>
        /// A merchant (in a state, with its secret key) of a new bank that takes e-commerce cards through NPS and digital QR,
        /// with a wallet account and its pay-link terminal (primary, active, card)
        /// </summary>
        private static Shop NewShop(bool payOnDelivery = false)
        {
            // A Guid in the bank name keeps each shop's bank distinct. Its configuration enables
            // e-commerce, NPS and digital QR through Tahweel.
            var bankId = DataAccess.Insert(new Bank { Name = "Pay-link orders " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsEcommerce = true, IsEcommerce_NPS = true, IsDigQR = true, DigQR_IsTahweel = true }, "Id");
            var stateId = Database.SeededState("Cairo");
            var walletId = (int)DataAccess.Insert(new WalletAccount { MobileNumber = "2011" + Numbers.Next(10000000, 99999999), MerchantIdTahweel = "TW1" + Numbers.Next(1000, 9999) }, "Id");
            var merchant = new Merchant { MerchantName = "Nile Crafts", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true, IsTerminalsActive = true,
                IsTahweel = true, WalletAccountId = walletId, CategoryCodeId = 5411, StateId = stateId, Address1 = "3 Nile St", MerchantSecureKey = RC4DataEncryption.EncryptData(Secret) };
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            var terminal = new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Crafts pay link", TerminalTypeId = (int)TerminalTypes.PayLink, MerchantRefId = merchant.MerchantRefId,
                BankId = bankId, Status = (int)TerminalStatus.Active, IsCard = true, IsPayOnDelivery = payOnDelivery };
            // Insert returns the new key, which is written back so that the link row and the
            // signed requests use it.
            terminal.NodeId = (int)DataAccess.Insert(terminal, "NodeId");
            // Links the terminal to the merchant as the terminal's primary merchant.
            DataAccess.Insert(new TerminalMerchant { NodeId = terminal.NodeId, MerchantRefId = merchant.MerchantRefId, IsPrimary = true }, "Id");
            return new Shop { Merchant = merchant, Terminal = terminal };
        }

        /// <summary>
        /// The request of the merchant's terminal, signed as the pay-link checks it: the merchant's and the terminal's ids, the
        /// local time and the operation's own fields (name, value, ...), keyed with the merchant's secret key
        /// </summary>
        private static T Signed<T>(T request, Shop shop, params string[] fields) where T : PayLinkRequestBase
        {
            // The 0 format writes the ids as plain digits without group separators.
            request.MerchantId = shop.Merchant.MerchantId.ToString("0");
            request.TerminalId = shop.Terminal.TerminalId.ToString("0");
            // Twelve digits of local time plus three random digits make fifteen characters, so two
            // requests in the same second still differ.
            request.DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss") + Numbers.Next(100, 999);
            var data = new Dictionary<string, string>
            {
                { MwServerConstants.MerchantId, request.MerchantId },
                { MwServerConstants.TerminalId, request.TerminalId },
                { MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn }
            };
            // Extra fields come in name and value pairs. An odd trailing name is ignored, and a
            // later pair with the same name replaces the earlier value, so fields can even
            // override the three ids above.
            for (var i = 0; i + 1 < fields.Length; i += 2)
            {
                data[fields[i]] = fields[i + 1];
            }
            // The hash covers only the dictionary's entries, composed by SecureHashGenerator and
            // keyed with the plain secret.
            request.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(data), Secret);
            return request;
        }

        private static InitiateOrderRes NewOrder(Shop shop, decimal amount, string merchantReference = null)
        {
            // The signed amount is formatted with two decimals in the invariant culture, so 150.5
            // is signed as 150.50 and 75 as 75.00. MerchantReference stays null unless an invoice
            // number is given.
            return Users.Post<InitiateOrderRes>(PayLink, "InitiateOrder", Signed(new InitiateOrderReq { Amount = amount, Currency = 818, PayerName = "Salma", Description = "Pottery",
                MaxNumberOfPayment = 1, MerchantReference = merchantReference }, shop, MwServerConstants.Amount, amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// An approved card sale of 50.00 of the merchant's terminal, stored with its receipt token
        /// </summary>
        private static long StoredSale(Shop shop)
        {
            return DataAccess.Insert(new Transaction { MerchantRefId = shop.Merchant.MerchantRefId, MerchantId = shop.Merchant.MerchantId, TerminalNodeId = shop.Terminal.NodeId,
                TerminalId = shop.Terminal.TerminalId, TxnTypeId = (int)TransactionTypeLookup.Sale, Amount = 5000, ResponseCode = 0, CurrencyId = 818, Date = DateTime.Now, STAN = "000201",
                ReceiptToken = Guid.NewGuid().ToString("N") }, "ID");
        }

        private static void Succeeded(PayLinkResponseBase response)
        {
            // The serialized response becomes the failure message, so a failed call shows all its
            // error fields.
            Assert.True(response.Success, Newtonsoft.Json.JsonConvert.SerializeObject(response));
        }

        [Fact]
        public void Two_orders_initiated_for_a_terminal_are_fetched_searched_and_one_is_cancelled()
        {
            var shop = NewShop();

            var first = NewOrder(shop, 150.5m);
            var second = NewOrder(shop, 75m);
            Succeeded(first);
            Succeeded(second);

            // Order details are fetched with numeric ids and no signature.
            var fetched = Users.Post<OrderDetailsInqRes>(PayLink, "FetchOrderDetails", new OrderDetailsInqReq { Id = first.OrderId, MerchantId = shop.Merchant.MerchantId, TerminalId = shop.Terminal.TerminalId });
            Assert.Equal(Framework.Definitions.SuccessEnum.Success, fetched.Success);
            Assert.Equal(150.5m, fetched.Amount);
            Assert.Equal("Salma", fetched.PayerName);

            var found = Users.Post<SearchOrdersRes>(PayLink, "SearchOrders", Signed(new SearchOrdersReq { PageSize = 10, CurrentPage = 1 }, shop));
            Succeeded(found);
            // The shop is new, so its terminal has exactly these two orders. The ids are compared
            // sorted because the search's order is not checked.
            Assert.Equal(2, found.TotalCount);
            Assert.Equal(new[] { first.OrderId, second.OrderId }.OrderBy(i => i), found.Orders.Select(o => o.Id).OrderBy(i => i));

            var cancelled = Users.Post<CancelOrderRes>(PayLink, "CancelOrder", Signed(new CancelOrderReq { OrderId = second.OrderId }, shop));
            Succeeded(cancelled);
            // The cancellation shows in the cancel response and again as the Cancelled status code
            // from GetOrderStatus.
            Assert.Equal((int)ExternalOrderOrderStatus.Cancelled, cancelled.OrderStatusId);
            Assert.Equal((long)ExternalOrderOrderStatus.Cancelled, Users.Post<GetOrderStatusRes>(PayLink, "GetOrderStatus", Signed(new GetOrderStatusReq { OrderId = second.OrderId }, shop)).OrderStatusCode);
            var open = Users.Post<CheckOpenOrdersRes>(PayLink, "CheckOpenOrders", Signed(new CheckOpenOrdersReq(), shop));
            // Only the first order is still open after the second is cancelled.
            Assert.Equal(first.OrderId, Assert.Single(open.Orders).Id);
            // the invoice cloud sends the open order's notification again, and refuses the cancelled one's
            Succeeded(Users.Post<ResendOrderNotificationResponse>(PayLink, "ResendOrderNotification", Signed(new ResendOrderNotificationRequest { OrderId = first.OrderId }, shop)));
            var refused = Users.Post<ResendOrderNotificationResponse>(PayLink, "ResendOrderNotification", Signed(new ResendOrderNotificationRequest { OrderId = second.OrderId }, shop));
            Assert.False(refused.Success);
            // Only the end of the message is fixed, so any prefix the service adds is allowed.
            Assert.EndsWith("The order is Cancelled", refused.Message);
        }

        [Fact]
        public void A_pushed_order_is_made_read_and_cancelled()
        {
            var shop = NewShop();

            // The amount is signed as the literal 42.25, matching the request's Amount.
            var pushed = Users.Post<PushPaymentOrderRes>(PayLink, "PushPaymentOrder", Signed(new PushPaymentOrderReq { Amount = 42.25m, Currency = 818, MerchantReference = "INV-7" },
                shop, MwServerConstants.Amount, "42.25"));
            Succeeded(pushed);
            var details = Users.Post<PushOrderDetailsRes>(PayLink, "PushOrderDetails", Signed(new PushOrderDetailsReq { PushOrderId = pushed.PushOrderId }, shop));
            // All calls run before the assertions. Details and the last pushed order are read
            // while the order is still NEW, and only then is it cancelled.
            var last = Users.Post<LastPushOrderRes>(PayLink, "LastPushOrder", Signed(new LastPushOrderReq(), shop));
            var cancelled = Users.Post<CancelPushOrderRes>(PayLink, "CancelPushOrder", Signed(new CancelPushOrderReq { PushOrderId = pushed.PushOrderId }, shop));
            var status = Users.Post<PushOrderStatusRes>(PayLink, "PushOrderStatus", Signed(new PushOrderStatusReq { PushOrderId = pushed.PushOrderId }, shop));

            Assert.Equal(42.25m, details.Amount);
            Assert.Equal("INV-7", details.MerchantReference);
            Assert.Equal("NEW", details.Status);
            Assert.Equal(pushed.PushOrderId, last.PushOrderId);
            Succeeded(cancelled);
            Assert.Equal("Cancelled", status.Status);
            // Once the shop's only pushed order is cancelled, LastPushOrder finds none and fails.
            Assert.False(Users.Post<LastPushOrderRes>(PayLink, "LastPushOrder", Signed(new LastPushOrderReq(), shop)).Success);
        }

        [Fact]
        public void An_invoice_is_inquired_and_paid_by_a_stored_sale()
        {
            var shop = NewShop();
            var invoiceNumber = "BILL-" + Numbers.Next(100000, 999999);
            // The order's MerchantReference is the invoice number, which lets InvoiceInq find this
            // order and answer its id as Reference1.
            var order = NewOrder(shop, 50m, invoiceNumber);
            // A stored 50.00 sale matches the amount of the 50 order and of the invoice inquiry.
            var saleId = StoredSale(shop);

            var inquired = Users.Post<InvoiceInqRes>(PayLink, "InvoiceInq", Signed(new InvoiceInqReq { InvoiceNumber = invoiceNumber, Amount = 50m }, shop));
            // The sale's id is the SystemReference that pays the invoice. Paying writes the
            // invoice number onto that transaction and marks the order Paid.
            var paid = Users.Post<PayInvoiceRes>(PayLink, "PayInvoice", Signed(new PayInvoiceReq { InvoiceNumber = invoiceNumber, SystemReference = saleId }, shop));

            Succeeded(inquired);
            Assert.Equal(order.OrderId.ToString(), inquired.Reference1);
            Succeeded(paid);
            Assert.Equal(invoiceNumber, paid.InvoiceNumber);
            Assert.Equal(invoiceNumber, TransactionDBHelper.GetTransaction(saleId).InvoiceNumber);
            Assert.Equal((long)ExternalOrderOrderStatus.Paid, Users.Post<GetOrderStatusRes>(PayLink, "GetOrderStatus", Signed(new GetOrderStatusReq { OrderId = order.OrderId }, shop)).OrderStatusCode);
        }

        [Fact]
        public void A_static_QR_code_is_made_and_parsed_back_to_its_merchant()
        {
            var shop = NewShop();

            var made = Users.Post<GetStaticQRRes>(PayLink, "GetStaticQR", Signed(new GetStaticQRReq(), shop));
            Succeeded(made);
            // The QR string made for the shop is parsed back in a request signed for the same
            // shop.
            var parsed = Users.Post<ISOQRParseRes>(PayLink, "ParseISOQR", Signed(new ISOQRParseReq { ISOQR = made.ISOQR }, shop));

            Succeeded(parsed);
            Assert.True(parsed.IsStatic);
            Assert.Equal(shop.Merchant.MerchantId.ToString("0"), parsed.MerchantId);
            Assert.Equal("Nile Crafts", parsed.MName);
            // A static code carries no amount.
            Assert.Null(parsed.Amount);
        }

        [Fact]
        public void A_stored_payment_s_receipt_link_is_answered_and_its_receipt_mailed()
        {
            var shop = NewShop();
            var saleId = StoredSale(shop);
            var address = "buyer" + Numbers.Next(1000, 9999) + "@example.com";

            // The stored sale's id is the SystemReference for both receipt calls.
            var link = Users.Post<GetReceiptLinkRes>(PayLink, "GetReceiptLink", Signed(new GetReceiptLinkReq { SystemReference = saleId }, shop));
            var mailed = Users.Post<SendReceiptToEmailRes>(PayLink, "SendReceiptToEmail", Signed(new SendReceiptToEmailReq { SystemReference = saleId, Email = address }, shop));

            Succeeded(link);
            // The link must end with the sale's own receipt token.
            Assert.EndsWith("/Receipt?token=" + TransactionDBHelper.GetTransaction(saleId).ReceiptToken, link.ReceiptLink);
            Succeeded(mailed);
            // Users.MailsTo reads the mail the host sent to the random address.
            Assert.NotEmpty(Users.MailsTo(address));
        }

        [Fact]
        public void An_unknown_order_id_is_answered_as_an_invalid_payment_order_id()
        {
            var shop = NewShop();

            // An id that no order of this new shop has.
            var status = Users.Post<GetOrderStatusRes>(PayLink, "GetOrderStatus", Signed(new GetOrderStatusReq { OrderId = 987654321 }, shop));

            Assert.False(status.Success);
            Assert.EndsWith(InvoiceCloudCommunicatorErrorsConstants.InvalidFetchOrderDetailsPoid, status.Message);
            // A failed lookup leaves OrderStatus null rather than a default status.
            Assert.Null(status.OrderStatus);
        }
    }
}
