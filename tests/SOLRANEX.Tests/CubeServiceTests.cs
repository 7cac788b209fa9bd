/*
 * Drives the terminals' Cube service through the host with Users.Post. The static constructor sets
 * the NPS parameters and asks the host's NPSService to log in, then polls the login status. Each
 * test deploys its own mobile POS through DeployedPos, so every lookup by merchant or terminal
 * sees only that test's data. Signed and Sale put the merchant id, terminal id and local time on a
 * request and hash the composed fields with the terminal secret, while the pay-link status check
 * is hashed with the merchant's password. The tests cover login and keep-alive, sales, a receipt
 * signature, sale listing, batch totals, configuration, pay-link orders, and refusal of an unknown
 * terminal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.SysPrefrencesMessages;
using Common.Message.TerminalMessages;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json.Linq;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Services.Transform;
using SOLRANEX.Utilities;
using WebMatrix.WebData;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// The terminals' Cube service from the host (opened as Cube.CubeService, its namespace's last part and its name): a
    /// mobile POS deployed by the TerminalService signs in, keeps alive, sells through the NPS stand-in, signs a sale,
    /// fetches its sales, reads its configuration, and pays and cancels pay-link orders of the invoice cloud's stand-in
    /// </summary>
    public class CubeServiceTests
    {
        /// <summary>
        /// This service path is passed as the first argument of every Users.Post call to the Cube
        /// service.
        /// </summary>
        private const string Cube = "Cube.CubeService";
        /// <summary>
        /// Serves three roles: the deployed terminal user's password after the reset, the
        /// merchant's secure key (RC4-encrypted), and the key of the pay-link status hash.
        /// </summary>
        private const string PosPassword = "Pos-12345";
        private static readonly Random Numbers = new Random();

        static CubeServiceTests()
        {
            // Forces Users' static constructor to run first, so the host exists before the
            // parameters are saved and NPSLogin is called.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the host and the stand-ins
            // the host's connection to the NPS host's stand-in, as its NPSLogin opens it
            var user = Database.SignedInUser();
            foreach (var parameter in new[] { ConfParameterConstants.NPSListnerEnabled, ConfParameterConstants.UseNPSLogin, ConfParameterConstants.NPSIsLogoff })
            {
                var row = SysConfigurationManager.GetConfParameter(parameter) ?? new ConfParameter { ParamName = parameter };
                // NPSIsLogoff is saved as "false", and the other two parameters are saved as
                // "true".
                row.ParamValue = parameter == ConfParameterConstants.NPSIsLogoff ? "false" : "true";
                ConfParameterDBHelper.SaveConfParameter(row);
            }
            // The login goes through the host, so it is the host's process that holds the NPS
            // connection the sales use.
            Users.Post<NPSLoginRes>("NPSService", "NPSLogin", new NPSLoginReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId });
            var status = new GetNPSLoggedinStatusReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId };
            // Each attempt posts a new status request. The loop ends after 40 attempts, about ten
            // seconds, even if the login never succeeds.
            for (var i = 0; i < 40 && !Users.Post<GetNPSLoggedinStatusRes>("NPSService", "GetNPSLoggedinStatus", status).IsLoggedIn; i++)
            {
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// Holds the merchant, the deployment's answer (node id and terminal user name) and the
        /// terminal id the requests carry.
        /// </summary>
        private class Pos
        {
            public Merchant Merchant;
            public DeployTerminalRes Deployed;
            public decimal TerminalId;
        }

        /// <summary>
        /// A mobile POS deployed by the TerminalService (through the host) for a merchant of a new bank that takes cards through
        /// NPS and the invoice cloud's orders; its user's password is set
        /// </summary>
        private static Pos DeployedPos()
        {
            var user = Database.SignedInUser();
            var bankId = DataAccess.Insert(new Bank { Name = "Cube " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            // IsPos and the NPS and ICS flags let the bank's terminal sell by card and handle
            // invoice cloud orders.
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsPos = true, IsEcommerce = true, IsEcommerce_NPS = true, IsEcommerce_ICS = true }, "Id");
            var merchant = new Merchant { MerchantName = "Cairo Books", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true, IsTerminalsActive = true,
                IsSingleMessageForMeeza = true, IsMeeza = true, CategoryCodeId = 5661, IsInvoiceCloud = true, MerchantSecureKey = RC4DataEncryption.EncryptData(PosPassword) };
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");

            var service = new TerminalService();
            var serial = "SN-" + Guid.NewGuid().ToString("N");
            // The serial is unique, so the lookup by serial number at deployment finds this
            // inventory terminal alone. It starts in stock at the new bank.
            service.SaveInventoryTerminal(new SaveInventoryTerminalReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserId = user.UserId,
                InventoryTerminal = new InventoryTerminal { SerialNumber = serial, TerminalTypeId = (int)TerminalTypes.MobilePOS, BankId = bankId, StatusId = (int)InventoryItemStatus.Stock } });
            // Maxvalue becomes the new terminal's id, and every later request from this terminal
            // carries it.
            var terminalId = service.NewTerminalIdInventoryItemsInventoryTerminal(new NewTerminalIdReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId }).Maxvalue;
            // The deployment links the terminal to the primary merchant. Its lists of allowed
            // merchants and branches are empty.
            var deployed = Users.Post<DeployTerminalRes>("TerminalService", "DeployTerminal", new DeployTerminalReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId,
                PrimaryMerchantRefId = merchant.MerchantRefId,
                InventoryId = InventoryTerminalDBHelper.GetInventoryTerminalBySerialNumber(serial).Id,
                AllowedMerchants = new string[0],
                MerchantsBranch = new string[0],
                FullName = "Books cashier",
                Phone = "201000000222",
                Terminal = new Terminal { TerminalId = terminalId, Name = "Books POS", TerminalTypeId = (int)TerminalTypes.MobilePOS, BankId = bankId, TerminalTemplateId = 1, IsCard = true }
            });
            // The test fails here, before any call that needs the deployment.
            Assert.Equal(SuccessEnum.Success, deployed.Success);
            // The reset token sets the terminal user's password to PosPassword, which Login then
            // sends.
            WebSecurity.ResetPassword(WebSecurity.GeneratePasswordResetToken(deployed.TerminalUserName), PosPassword);
            return new Pos { Merchant = merchant, Deployed = deployed, TerminalId = terminalId };
        }

        /// <summary>
        /// The request from the terminal, signed as the Cube service checks it: the merchant's and the terminal's ids, the local
        /// time and the operation's own fields (name, value, ...), keyed with the terminal secret
        /// </summary>
        private static T Signed<T>(T request, Pos pos, params string[] fields) where T : CubeTerminalRequestBase
        {
            // ?? keeps an id the caller has already set and signs it too. The unknown-terminal
            // test relies on this to send a foreign terminal id.
            request.CardAcceptorIDcode = request.CardAcceptorIDcode ?? pos.Merchant.MerchantId.ToString("0");
            request.CardAcceptorTerminalID = request.CardAcceptorTerminalID ?? pos.TerminalId.ToString("0");
            // The time is formatted as yyMMddHHmmss, twelve digits with no milliseconds.
            request.DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss");
            var data = new Dictionary<string, string>
            {
                { MwServerConstants.CardAcceptorIDcode, request.CardAcceptorIDcode },
                { MwServerConstants.CardAcceptorTerminalID, request.CardAcceptorTerminalID },
                { MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn }
            };
            // The fields are read as name, value pairs. A trailing name with no value is skipped,
            // because the loop needs i + 1 < Length, and a repeated name overwrites the earlier
            // value, the three fields above included.
            for (var i = 0; i + 1 < fields.Length; i += 2)
            {
                data[fields[i]] = fields[i + 1];
            }
            // The keyed data goes to ComposeData rather than being joined here, so the field order
            // comes from that helper.
            request.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(data), MwServerConstants.TerminalSecretKey);
            return request;
        }

        /// <summary>
        /// A card sale of the amount (piasters) through the NPS host, from the terminal, signed as ExecuteTransaction checks it;
        /// for a pay-link order where one is named
        /// </summary>
        private static ExecuteTransactionRes Sale(Pos pos, string amount, long? orderId = null)
        {
            // OrderId is set, and NotifyOrderPayment is true, only when an order id is passed.
            var request = new ExecuteTransactionReq
            {
                MessageTypeID = MessageTypeConstants.MT0200, ProcessingCode = "000000", AmountTrxn = amount, CurrencyCodeTrxn = "818",
                CardAcceptorIDcode = pos.Merchant.MerchantId.ToString("0"), CardAcceptorTerminalID = pos.TerminalId.ToString("0"), HostID = NPSConstants.NPSHostId,
                DateTimeLocalTrxn = Database.LocalTime(), SystemTraceNr = Numbers.Next(1, 999999).ToString("D6"),
                HostName = "NPS", POSEntryMode = "011", PAN = "5078031234567890", DateExpiration = "2812",
                OrderId = orderId?.ToString(), NotifyOrderPayment = orderId.HasValue
            };
            // A plain Dictionary is used because ComposeData composes the data from it. The same
            // eight fields are signed as in a direct ExecuteTransaction call.
            var signed = new Dictionary<string, string>
            {
                { MwServerConstants.AmountTrxn, request.AmountTrxn }, { MwServerConstants.CardAcceptorTerminalID, request.CardAcceptorTerminalID },
                { MwServerConstants.CardAcceptorIDcode, request.CardAcceptorIDcode }, { MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn },
                { MwServerConstants.MessageTypeID, request.MessageTypeID }, { MwServerConstants.POSEntryMode, request.POSEntryMode },
                { MwServerConstants.ProcessingCode, request.ProcessingCode }, { MwServerConstants.SystemTraceNr, request.SystemTraceNr }
            };
            request.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(signed), MwServerConstants.TerminalSecretKey);
            // The sale goes to the Cube service's Execute through the host, so it runs in the
            // host's process.
            return Users.Post<ExecuteTransactionRes>(Cube, "Execute", request);
        }

        [Fact]
        public void A_deployed_terminal_signs_in_keeps_alive_sells_through_NPS_signs_a_sale_fetches_its_sales_and_reads_its_configuration()
        {
            var pos = DeployedPos();

            // Login also signs the user name as one of its own fields.
            var login = Users.Post<TerminalLoginResponse>(Cube, "Login", Signed(new TerminalLoginModel { UserName = pos.Deployed.TerminalUserName, Password = PosPassword },
                pos, MwServerConstants.UserName, pos.Deployed.TerminalUserName));
            Assert.Equal(SuccessEnum.Success, login.Success);
            // The session belongs to the node the deployment created.
            Assert.Equal(pos.Deployed.NodeId, login.NodeId);
            // The keep-alive request signs its session token.
            var keepAlive = Signed(new KeepAliveRequest { SessionToken = login.SessionToken }, pos, MwServerConstants.SessionToken, login.SessionToken);
            Assert.Equal(SuccessEnum.Success, Users.Post<KeepAliveResponse>(Cube, "KeepAlive", keepAlive).Success);
            // the Secure form: the request and the answer serialized and encrypted
            var secure = Serlizer.Deserialize<KeepAliveResponse>(Users.Post<string>(Cube, "SecureKeepAlive", Serlizer.Serlize(keepAlive)));
            Assert.Equal(SuccessEnum.Success, secure.Success);

            var first = Sale(pos, "15000");
            var second = Sale(pos, "2500");
            Assert.True(first.Success, Newtonsoft.Json.JsonConvert.SerializeObject(first));
            Assert.Equal("00", second.ActionCode);

            var signature = new byte[] { 71, 73, 70, 56, 57, 97, 1, 0, 1, 0 };
            // The signature travels as base64 and is signed by the sale's SystemReference. The
            // check below compares the stored bytes with the bytes sent.
            var signed = Users.Post<SignatureResponseModel>(Cube, "UpdateSignature", Signed(new TransactionSignature { SystemReference = first.SystemReference, Signature = Convert.ToBase64String(signature) },
                pos, MwServerConstants.SystemReference, first.SystemReference.ToString()));
            Assert.Equal(SuccessEnum.Success, signed.Success);
            Assert.Equal(signature, TransactionDBHelper.GetTransactionReceipt(first.SystemReference).Signature);

            // This request signs only the merchant id, terminal id and time, because no fields are
            // passed.
            var fetched = Users.Post<TransactionFilterRes>(Cube, "FetchTransactions", Signed(new TransactionFilterReq { PageSize = 10, CurrentPage = 1 }, pos));
            Assert.Equal(2, fetched.TotalCount);
            // The sales come back newest first, so the second sale precedes the first.
            Assert.Equal(new[] { second.SystemReference, first.SystemReference }, fetched.Transactions.Select(t => t.ID));
            // a card refund of the batch, stored by its type as ExecuteTransaction stores it, is counted as a refund
            var sold = TransactionDBHelper.GetTransaction(second.SystemReference);
            // The refund row is saved directly with the sale's amount, batch, terminal, merchant
            // and currency, so it counts in the same batch as the sales.
            TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, TxnTypeId = (int)TransactionTypeLookup.Refund, ResponseCode = 0, Amount = sold.Amount, BatchNo = sold.BatchNo,
                TerminalNodeId = sold.TerminalNodeId, MerchantRefId = sold.MerchantRefId, CurrencyId = sold.CurrencyId });
            var batch = Users.Post<CheckBatchStatusRes>(Cube, "CheckBatchStatus", Signed(new CheckBatchStatusReq { BatchID = sold.BatchNo, HostID = NPSConstants.NPSHostId }, pos));
            // The batch holds two sales and one refund, and the refund total equals the sale's
            // amount as a long.
            Assert.Equal(new object[] { 2, 1, (long)sold.Amount }, new object[] { batch.SaleTotalCount, batch.RefundTotalCount, batch.RefundTotalAmount });

            var configuration = Users.Post<ConfigFileConverterRes>(Cube, "ConvertConfigFileToJson", Signed(new ConfigFileConverterReq(), pos));
            Assert.Equal(SuccessEnum.Success, configuration.Success);
            // The terminal id in the configuration JSON is compared in the same "0" format that
            // requests send.
            Assert.Equal(pos.TerminalId.ToString("0"), (string)JObject.Parse(configuration.ConfigurationJson)["Configuration"]["@TerminalId"]);
        }

        [Fact]
        public void A_deployed_terminal_pays_an_invoice_cloud_order_by_a_sale_and_cancels_another_and_a_paid_order_is_not_cancelled()
        {
            var pos = DeployedPos();
            var user = Database.SignedInUser();
            // Each call saves a new pay-link order of 150.5 for this merchant and node, payable
            // once, and returns its id.
            Func<long> order = () => new SOLRANEX.Services.YallaBill.MerchantService().SavePayLinkOrder(new Common.Message.YallaBillMessages.InvoiceCloudMessages.SavePayLinkOrderReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId,
                MerchantId = pos.Merchant.MerchantId, NodeId = (int)pos.Deployed.NodeId, Amount = 150.5m, Currency = 818, PayerName = "Mona", Description = "Books", MaxNumberOfPayment = 1
            }).OrderId;
            var toPay = order();
            var toCancel = order();

            // "15050" piasters is 150.50, the amount of the order being paid.
            var sale = Sale(pos, "15050", toPay);
            // The payment notice signs both the order id and the sale's SystemReference.
            var notified = Users.Post<NotifyOrderPaymentRes>(Cube, "NotifyOrderPayment", Signed(new NotifyOrderPaymentReq { OrderId = toPay, SystemReference = sale.SystemReference },
                pos, MwServerConstants.OrderId, toPay.ToString(), MwServerConstants.SystemReference, sale.SystemReference.ToString()));
            var cancelled = Users.Post<CancelPaymentOrderRes>(Cube, "CancelPaymentOrder", Signed(new CancelPaymentOrderReq { OrderId = toCancel }, pos, MwServerConstants.OrderId, toCancel.ToString()));
            // The paid order is cancelled too; the assertion at the end expects this to fail.
            var paidNotCancelled = Users.Post<CancelPaymentOrderRes>(Cube, "CancelPaymentOrder", Signed(new CancelPaymentOrderReq { OrderId = toPay }, pos, MwServerConstants.OrderId, toPay.ToString()));
            // The order lookup signs no fields of its own, only the three base fields.
            Func<long, GetOrderDetailsRes> details = id => Users.Post<GetOrderDetailsRes>(Cube, "GetOrder", Signed(new GetOrderDetailsReq { OrderId = id }, pos));

            Assert.True(sale.Success, Newtonsoft.Json.JsonConvert.SerializeObject(sale));
            Assert.Equal(SuccessEnum.Success, notified.Success);
            Assert.True(details(toPay).IsPaid);
            Assert.Equal(toPay.ToString(), TransactionDBHelper.GetTransaction(sale.SystemReference).OrderId);
            Assert.Equal(SuccessEnum.Success, cancelled.Success);
            Assert.Equal((int)ExternalOrderOrderStatus.Cancelled, details(toCancel).OrderStatusId);
            Assert.NotEqual(SuccessEnum.Success, paidNotCancelled.Success);
        }

        [Fact]
        public void A_sale_s_status_is_answered_by_the_pay_link_status_check_of_the_Cube_service()
        {
            var pos = DeployedPos();
            var sale = Sale(pos, "6500");
            // This request uses MerchantId and TerminalId fields in place of the card acceptor
            // fields. Its time carries milliseconds (yyMMddHHmmssfff).
            var request = new Common.Message.CubeMessages.PayLink.CheckTxnStatusReq { MerchantId = pos.Merchant.MerchantId.ToString("0"), TerminalId = pos.TerminalId.ToString("0"),
                DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmssfff"), SystemReference = sale.SystemReference };
            // The hash is keyed with the merchant's password, not the terminal secret.
            request.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string>
            {
                { MwServerConstants.MerchantId, request.MerchantId }, { MwServerConstants.TerminalId, request.TerminalId }, { MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn }
            }), PosPassword);

            var status = Users.Post<Common.Message.CubeMessages.PayLink.CheckTxnStatusRes>(Cube, "CheckTxnStatus", request);

            Assert.True(status.Success, Newtonsoft.Json.JsonConvert.SerializeObject(status));
            Assert.True(status.IsPaid);
            // The amount comes back as sent, 6500 piasters.
            Assert.Equal(6500, status.AmountTrxn);
            Assert.Equal(sale.SystemReference, status.SystemReference);
        }

        [Fact]
        public void An_unknown_terminal_s_login_is_refused()
        {
            var pos = DeployedPos();

            // The terminal id is set on the request, and Signed keeps and signs it, so only the
            // terminal differs from a valid login.
            var refused = Users.Post<TerminalLoginResponse>(Cube, "Login", Signed(new TerminalLoginModel { UserName = pos.Deployed.TerminalUserName, Password = PosPassword, CardAcceptorTerminalID = "123456789012" },
                pos, MwServerConstants.UserName, pos.Deployed.TerminalUserName));

            Assert.NotEqual(SuccessEnum.Success, refused.Success);
            Assert.EndsWith(MwServerConstants.TerminalNotExistsError, refused.MWMessage);
            // A refused login returns no session token.
            Assert.Null(refused.SessionToken);
        }
    }
}
