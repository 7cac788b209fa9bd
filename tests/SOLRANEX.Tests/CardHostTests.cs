/*
 * Sends POS requests through ExecuteTransaction to card hosts listening on local ports, then
 * checks the answers, the transaction rows stored for the merchant and the state the host reports
 * over HTTP. SaveHost registers a host through the HostService and initialises the server again;
 * NewMerchant inserts a bank, merchant, terminal and their link directly. Send builds the request
 * and signs eight of its fields with the terminal key. Refunds and voids go through the
 * TransactionService as a user BankUser moves into the merchant's bank. The tests cover approved
 * sales, declines of zero amounts, voids, refunds and a batch upload that is answered but not
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using Common.Message.HostMessages;
using Common.Message.TransactionMessages;
using Framework.Definitions;
using Newtonsoft.Json.Linq;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// Card sales through the CyberSource (stubs/cybersource.py) and EPG (stubs/epg.py) hosts, and a terminal's batch
    /// upload to an ISO 8583 host (stubs/nps.py), sent by ExecuteTransaction
    /// </summary>
    [Collection("The last active survey and the host list")] // a host saved through the host makes its host list again, which the MoMo Pay tests' hosts are in
    public class CardHostTests
    {
        /// <summary>
        /// Shared Random for host ids, merchant ids, terminal ids and trace numbers.
        /// </summary>
        private static readonly Random Numbers = new Random();

        static CardHostTests()
        {
            // Forces the Users class's static constructor to run before any test here, whatever
            // member a test touches first.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the host and the stand-ins
        }

        /// <summary>
        /// A host saved through the HostService (its message type that of its format), known to this process too
        /// </summary>
        private static Host SaveHost(string name, MessageFormat format, int port)
        {
            var user = Database.SignedInUser();
            // HostId is a random six-digit number, which Send puts in each request's HostID; the
            // port is where the host listens on this machine.
            var host = new Host { HostId = Numbers.Next(100000, 999999), HostName = name, ServerIp1 = "127.0.0.1", ServerPort1 = port, CommunicationMessageFormatId = (int)format };
            // The HostService answers with the stored row's id, kept as HostRefId, the key
            // BankHost rows point to; it differs from the random HostId.
            host.HostRefId = (int)Users.Post<SaveHostRes>("HostService", "Save", new SaveHostReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, Host = host }).HostId;
            // Runs after the save, so the server initialised here includes the new host when Send
            // runs in this same process.
            Framework.Core.MWServer.Instance.InitMWServer(null);
            return host;
        }

        /// <summary>
        /// Inserts a bank with POS enabled, a merchant, an active card terminal of type MobilePOS
        /// and the primary link between them. set runs before the insert, so host flags such as
        /// IsCyberSource or the EPG account are stored with the merchant row.
        /// </summary>
        private static Merchant NewMerchant(out decimal terminalId, Action<Merchant> set = null)
        {
            var bankId = DataAccess.Insert(new Bank { Name = "Hosts " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsPos = true, IsPos_ICS = true }, "Id");
            var merchant = new Merchant { MerchantName = "Cairo Books", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true, IsTerminalsActive = true, CategoryCodeId = 5942 };
            set?.Invoke(merchant);
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            // Eight-digit terminal id, returned through the out parameter for Send.
            terminalId = Numbers.Next(10000000, 99999999);
            var nodeId = DataAccess.Insert(new Terminal { TerminalId = terminalId, Name = "Books POS", MerchantRefId = merchant.MerchantRefId, BankId = bankId, Status = (int)Status.ACTIVE, IsCard = true, TerminalTypeId = (int)TerminalTypes.MobilePOS }, "NodeId");
            DataAccess.Insert(new TerminalMerchant { NodeId = nodeId, MerchantRefId = merchant.MerchantRefId, IsPrimary = true }, "Id");
            return merchant;
        }

        /// <summary>
        /// A POS request of the type to the host, signed as the terminal signs it
        /// </summary>
        private static ExecuteTransactionRes Send(Merchant merchant, decimal terminalId, Host host, string amount, string messageType = MessageTypeConstants.MT0200, Action<ExecuteTransactionReq> set = null)
        {
            // SystemTraceNr is padded to six digits, e.g. 42 becomes "000042".
            var request = new ExecuteTransactionReq
            {
                MessageTypeID = messageType, ProcessingCode = "000000", AmountTrxn = amount, CurrencyCodeTrxn = "818", CardAcceptorIDcode = merchant.MerchantId.ToString(),
                CardAcceptorTerminalID = terminalId.ToString(), HostID = host.HostId.Value, DateTimeLocalTrxn = Database.LocalTime(),
                SystemTraceNr = Numbers.Next(1, 999999).ToString("D6"), POSEntryMode = "011", PAN = "4111111111111111", DateExpiration = "2812", cvv2 = "123"
            };
            // set runs before signing, so any signed field it changes is covered by the hash.
            set?.Invoke(request);
            // A SortedDictionary orders the pairs by key, so the string joined below,
            // "name=value&name=value…", comes out in the same order whatever order the initializer
            // lists them in.
            var signed = new SortedDictionary<string, string>
            {
                { MwServerConstants.AmountTrxn, request.AmountTrxn }, { MwServerConstants.CardAcceptorTerminalID, request.CardAcceptorTerminalID },
                { MwServerConstants.CardAcceptorIDcode, request.CardAcceptorIDcode }, { MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn },
                { MwServerConstants.MessageTypeID, request.MessageTypeID }, { MwServerConstants.POSEntryMode, request.POSEntryMode },
                { MwServerConstants.ProcessingCode, request.ProcessingCode }, { MwServerConstants.SystemTraceNr, request.SystemTraceNr }
            };
            request.SecureHash = SecureHash.GenerateSecureHash(string.Join("&", signed.Select(p => p.Key + "=" + p.Value)), MwServerConstants.TerminalSecretKey);
            // Calls ExecuteOperation directly in this process rather than over HTTP.
            return new Framework.Core.ExecuteTransaction().ExecuteOperation(request);
        }

        private static List<Transaction> Stored(Merchant merchant)
        {
            // Ordering by ID gives the rows in insertion order, which the sequence assertions rely
            // on.
            return DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"MerchantRefId\" = @id ORDER BY \"ID\"", new { id = merchant.MerchantRefId });
        }

        /// <summary>
        /// A merchant of the CyberSource host (stubs/cybersource.py) with its CyberSource account at its bank's host
        /// </summary>
        private static Merchant CyberSourceMerchant(out Host host, out decimal terminalId)
        {
            // Port 8100 is also the address CyberSourcePayment reads payments from.
            host = SaveHost("CyberSource " + Guid.NewGuid().ToString("N"), MessageFormat.CyberSource, 8100);
            var merchant = NewMerchant(out terminalId, m => m.IsCyberSource = true);
            // The BankHost row links the merchant's bank to the host by HostRefId, and its id
            // becomes the account's BankHostId.
            var bankHostId = DataAccess.Insert(new BankHost { BankId = merchant.BankId.Value, HostRefId = host.HostRefId }, "Id");
            // The account's fields are stored RC4-encrypted; the secret key is the Base64 of a new
            // GUID's 16 bytes, 24 characters.
            DataAccess.Insert(new CyberSourceAccount { MerchantRefId = merchant.MerchantRefId, BankId = merchant.BankId.Value, BankHostId = (int)bankHostId,
                MerchantId = RC4DataEncryption.EncryptData("solranex_test"), KeyId = RC4DataEncryption.EncryptData("key-1"),
                SecretKey = RC4DataEncryption.EncryptData(Convert.ToBase64String(Guid.NewGuid().ToByteArray())) }, "Id");
            return merchant;
        }

        /// <summary>
        /// A signed-in user of the merchant's bank, who refunds and voids its transactions through the TransactionService
        /// </summary>
        private static UserProfile BankUser(Merchant merchant)
        {
            // The UPDATE moves the user into the merchant's bank and stores a new session with the
            // current activity time, so the session id sent with refunds and voids matches the
            // stored row.
            var user = Users.WithAccount(Password);
            user.CurrentSessionId = Guid.NewGuid().ToString();
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"BankId\" = @bankId, \"CurrentSessionId\" = @session, \"LastActivityDate\" = now() WHERE \"UserId\" = @userId",
                new { bankId = merchant.BankId, session = user.CurrentSessionId, userId = user.UserId });
            return user;
        }

        /// <summary>
        /// The password the bank user is made with, sent again as UserPassword with each refund and
        /// void.
        /// </summary>
        private const string Password = "Refund-1234";

        /// <summary>
        /// The CyberSource stand-in's payment of the id
        /// </summary>
        private static JObject CyberSourcePayment(string id)
        {
            // GETs the payment from the host on port 8100 and parses the body as JSON.
            using (var client = new WebClient())
            {
                return JObject.Parse(client.DownloadString("http://127.0.0.1:8100/pts/v2/payments/" + id));
            }
        }

        [Fact]
        public void A_CyberSource_sale_passes_Decision_Manager_and_is_approved_and_refunded_from_the_host_and_one_of_zero_is_declined()
        {
            Host host;
            decimal terminalId;
            var merchant = CyberSourceMerchant(out host, out terminalId);
            var user = BankUser(merchant);

            var approved = Send(merchant, terminalId, host, "15000");
            // A zero amount is expected to be declined with ActionCode "13".
            var declined = Send(merchant, terminalId, host, "0");
            Database.Kept(merchant.MerchantRefId, 15000);
            // Refunds 40 of the approved sale, found by its SystemReference.
            var refund = Users.Post<RefundTransactionRes>("TransactionService", "RefundTransaction", new RefundTransactionReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName, UserPassword = Password,
                TransactionId = approved.SystemReference, Amount = 40, PAN = "4111111111111111", ExpiryDate = "2812", RefundReason = "returned"
            });

            Assert.True(approved.Success, Newtonsoft.Json.JsonConvert.SerializeObject(approved));
            Assert.Equal("00", approved.ActionCode);
            Assert.NotNull(approved.ApprovalCode);
            Assert.Equal("13", declined.ActionCode);
            Assert.True(refund.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(refund));
            Assert.Equal("40.00", (string)CyberSourcePayment(approved.RetrievalRefNr)["refundAmountDetails"]["refundAmount"]); // the payment's refund
            var stored = Stored(merchant);
            // Three rows: the approved sale, the declined sale and the refund; the response code
            // is stored as a number, so "00" reads back as 0.
            Assert.Equal(new int?[] { 0, 13, 0 }, stored.Select(t => t.ResponseCode));
            Assert.Equal(new[] { (int)TransactionTypeLookup.Sale, (int)TransactionTypeLookup.Sale, (int)TransactionTypeLookup.Refund }, stored.Select(t => t.TxnTypeId));
            Assert.Equal(approved.RetrievalRefNr, stored[0].ExternalReceiptNo); // CyberSource's id of the payment, which its follow-ups name
        }

        [Fact]
        public void A_CyberSource_sale_voided_from_the_host_is_the_reversal_of_its_payment()
        {
            Host host;
            decimal terminalId;
            var merchant = CyberSourceMerchant(out host, out terminalId);
            var sale = Send(merchant, terminalId, host, "6000");
            var user = BankUser(merchant);
            Database.Kept(merchant.MerchantRefId, 6000);

            // The void names the sale by its SystemReference, cast to int for this request.
            var voided = Users.Post<VoidAuthTransactionRes>("TransactionService", "VoidAuthTransaction", new VoidAuthTransactionReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName, UserPassword = Password, TransactionId = (int)sale.SystemReference
            });

            Assert.True(voided.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(voided));
            // After the void, the host shows the payment as REVERSED.
            Assert.Equal("REVERSED", (string)CyberSourcePayment(sale.RetrievalRefNr)["status"]);
            var stored = Stored(merchant);
            Assert.Equal(new[] { (int)TransactionTypeLookup.Sale, (int)TransactionTypeLookup.VoidSale }, stored.Select(t => t.TxnTypeId));
            Assert.Equal(new int?[] { 0, 0 }, stored.Select(t => t.ResponseCode));
        }

        [Fact]
        public void An_EPG_sale_is_approved_with_the_merchant_s_EPG_account_and_one_of_zero_is_declined()
        {
            var host = SaveHost("EPG " + Guid.NewGuid().ToString("N"), MessageFormat.EPG, 8101);
            // The EPG account's password is stored RC4-encrypted; its id is set on the merchant
            // before the merchant is inserted.
            var account = DataAccess.Insert(new EPGAccount { Customer = "Cairo Books", UserName = "cairo_books", Password = RC4DataEncryption.EncryptData("Secret-123") }, "Id");
            decimal terminalId;
            var merchant = NewMerchant(out terminalId, m => { m.IsEPG = true; m.EPGAccountId = account; });

            var approved = Send(merchant, terminalId, host, "15000");
            var declined = Send(merchant, terminalId, host, "0");

            Assert.True(approved.Success, Newtonsoft.Json.JsonConvert.SerializeObject(approved));
            Assert.Equal("00", approved.ActionCode);
            Assert.Equal("13", declined.ActionCode);
            Assert.Equal(new int?[] { 0, 13 }, Stored(merchant).Select(t => t.ResponseCode));
        }

        [Fact]
        public void An_EPG_sale_voided_and_one_refunded_from_the_host_are_the_reversal_and_the_refund_of_their_sales()
        {
            var host = SaveHost("EPG " + Guid.NewGuid().ToString("N"), MessageFormat.EPG, 8101);
            var account = DataAccess.Insert(new EPGAccount { Customer = "Cairo Books", UserName = "cairo_books", Password = RC4DataEncryption.EncryptData("Secret-123") }, "Id");
            decimal terminalId;
            var merchant = NewMerchant(out terminalId, m => { m.IsEPG = true; m.EPGAccountId = account; });
            var user = BankUser(merchant);
            var toVoid = Send(merchant, terminalId, host, "6000");
            var toRefund = Send(merchant, terminalId, host, "15000");
            // Passes the sum of both sales, 6000 + 15000 = 21000.
            Database.Kept(merchant.MerchantRefId, 21000);

            var voided = Users.Post<VoidAuthTransactionRes>("TransactionService", "VoidAuthTransaction", new VoidAuthTransactionReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName, UserPassword = Password, TransactionId = (int)toVoid.SystemReference
            });
            var refund = Users.Post<RefundTransactionRes>("TransactionService", "RefundTransaction", new RefundTransactionReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName, UserPassword = Password,
                TransactionId = toRefund.SystemReference, Amount = 40, PAN = "4111111111111111", ExpiryDate = "2812", RefundReason = "returned"
            });

            Assert.True(voided.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(voided));
            Assert.True(refund.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(refund));
            using (var client = new WebClient())
            {
                // The host on port 8101 shows the voided sale as reversed and 40 refunded on the
                // other.
                Assert.True((bool)JObject.Parse(client.DownloadString("http://127.0.0.1:8101/transactions/" + toVoid.RetrievalRefNr))["Reversed"]);
                Assert.Equal(40, (double)JObject.Parse(client.DownloadString("http://127.0.0.1:8101/transactions/" + toRefund.RetrievalRefNr))["Refunded"]);
            }
            var stored = Stored(merchant);
            // Four rows in insertion order: both sales, then the void, then the refund, all with
            // response code 0.
            Assert.Equal(new[] { (int)TransactionTypeLookup.Sale, (int)TransactionTypeLookup.Sale, (int)TransactionTypeLookup.VoidSale, (int)TransactionTypeLookup.Refund },
                stored.Select(t => t.TxnTypeId));
            Assert.Equal(new int?[] { 0, 0, 0, 0 }, stored.Select(t => t.ResponseCode));
        }

        [Fact]
        public void A_terminal_s_batch_upload_taken_by_the_ISO_host_is_answered_success_and_not_stored_as_a_transaction()
        {
            // An ISO_87 host on port 8097.
            var host = SaveHost("ISO " + Guid.NewGuid().ToString("N"), MessageFormat.ISO_87, 8097);
            decimal terminalId;
            var merchant = NewMerchant(out terminalId);

            // A 0320 batch upload carrying an approval code, action code, retrieval reference and
            // batch id; set fills them before the request is signed.
            var uploaded = Send(merchant, terminalId, host, "15000", MessageTypeConstants.MT0320,
                r => { r.ApprovalCode = "A1B2C3"; r.ActionCode = "00"; r.RetrievalRefNr = "412345000123"; r.BatchID = "1"; });

            Assert.True(uploaded.Success, Newtonsoft.Json.JsonConvert.SerializeObject(uploaded));
            Assert.Equal("00", uploaded.ActionCode);
            // The host answers with the retrieval reference the upload carried.
            Assert.Equal("412345000123", uploaded.RetrievalRefNr);
            // The upload is answered but leaves no transaction row for the merchant.
            Assert.Empty(Stored(merchant));
        }
    }
}
