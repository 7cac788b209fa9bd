/*
 * Tests the host's handling of mVisa P2M messages from end to end. Each test builds a fresh
 * aggregator, merchant, mVisa account and terminal in the database. It then posts message fields
 * as JSON to the local HTTP service on port 8090 and reads back the fields of the answer. Field 39
 * of the answer is read as the result and field 38 as the id of the stored transaction, which is
 * then loaded and compared. The reversal and refund tests first wait for the payment's background
 * work, so they act on a payment whose mVisa row and balance already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Common.Constants;
using Common.DbPropertyLayer;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// mVisa P2M payments that the Visa network's stand-in (stubs/visa.py) sends on the host's mVisa connection
    /// </summary>
    public class MVisaTests
    {
        /// <summary>
        /// Shared source of the random merchant, terminal, account and reference digits, so that
        /// repeated runs against the same database get new identifiers.
        /// </summary>
        private static readonly Random Numbers = new Random();

        static MVisaTests()
        {
            // Forces Users' static constructor to run once when this class is first used, before
            // any of its tests.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the host, connected to the Visa stand-in
        }

        /// <summary>
        /// An mVisa merchant (under its aggregator, as mVisa merchants are) with its mVisa terminal, whose account is the card number
        /// </summary>
        private static Terminal NewTerminal(string accountNumber)
        {
            // Every row below is placed under this one bank. DataAccess.Insert returns the new
            // row's key from the named column, and those keys link the following rows together.
            var bankId = Users.MVisaBankId;
            // The aggregator goes in first because the merchant row points to it through
            // AggregatorId.
            var aggregator = (int)DataAccess.Insert(new Merchant { MerchantName = "mVisa aggregator", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true, IsmVisa = true,
                IsTerminalsActive = true }, "MerchantRefId");
            // The account number is stored RC4-encrypted; P2M later sends the same plain number in
            // field 2.
            var account = DataAccess.Insert(new mVisaAccount { AccountId = RC4DataEncryption.EncryptData(accountNumber), BankId = bankId, IsMerchant = true }, "Id");
            var merchant = (int)DataAccess.Insert(new Merchant { MerchantName = "Luxor Crafts", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true,
                IsTerminalsActive = true, IsmVisa = true, AggregatorId = aggregator, mVisaAccountId = account }, "MerchantRefId");
            // The merchant and the terminal both point to the same mVisa account; the terminal id
            // is eight random digits.
            var terminal = new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Crafts QR", MerchantRefId = merchant, BankId = bankId, Status = (int)Status.ACTIVE,
                IsMVisa = true, mVisaAccountId = account };
            // The generated NodeId is written back onto the object, so the returned terminal
            // carries its key and MerchantRefId for the tests' assertions.
            terminal.NodeId = (int)DataAccess.Insert(terminal, "NodeId");
            // Links the terminal to its merchant as the primary one.
            DataAccess.Insert(new TerminalMerchant { NodeId = terminal.NodeId, MerchantRefId = merchant, IsPrimary = true }, "Id");
            return terminal;
        }

        /// <summary>
        /// The message sent by the Visa network's stand-in, and the response this process gave it
        /// </summary>
        private static Dictionary<string, string> FromVisa(string type, Dictionary<int, string> fields)
        {
            using (var client = new HttpClient())
            {
                HttpResponseMessage answer = null;
                // Retries up to 40 times while there is no answer yet or the service answers 503,
                // sleeping 250 ms after each unsuccessful try, so the wait is at most about 10
                // seconds. Any other status ends the loop at once. The sleep sits in the
                // increment, after the post, so the first post is not delayed.
                for (var i = 0; i < 40 && (answer == null || answer.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable); i++, Thread.Sleep(answer.IsSuccessStatusCode ? 0 : 250))
                {
                    answer = client.PostAsync("http://127.0.0.1:8090/" + type, new StringContent(JsonConvert.SerializeObject(fields), Encoding.UTF8, "application/json")).Result;
                }
                // The body is read before the assertion so that a failed status reports the
                // service's own text.
                var body = answer.Content.ReadAsStringAsync().Result;
                Assert.True(answer.IsSuccessStatusCode, body);
                // The answer is JSON with a type and a fields object keyed by field number as a
                // string, so callers index it as response["39"]; only the fields are returned.
                return JsonConvert.DeserializeAnonymousType(body, new { type = "", fields = new Dictionary<string, string>() }).fields;
            }
        }

        /// <summary>
        /// Field 63 with the BASE24 token of the QR payment's sender (Q2): the card number in 19 characters, then the name
        /// </summary>
        private static string SenderToken(string cardNumber, string name)
        {
            // For "Nadia Samir" (11 characters) the token is "! Q2", then "00030", a space, the
            // card padded to 19 and the name: 40 characters in all. Its length field counts only
            // the card and the name.
            var token = "! Q2" + (19 + name.Length).ToString("D5") + " " + cardNumber.PadRight(19) + name;
            // The outer length counts its own 12 header characters as well: 12 + 40 = 52, written
            // "00052", and the returned string is 52 characters long.
            return "& 00001" + (12 + token.Length).ToString("D5") + token;
        }

        /// <summary>
        /// A P2M message of the Visa network (0200 the payment, 0420 its reversal) to the mVisa account, as the stand-in sends it
        /// </summary>
        private static Dictionary<string, string> P2M(string type, string accountNumber, string rrn, long amount)
        {
            // One moment supplies the UTC value of field 7 and the local time and date of fields
            // 12 and 13.
            var now = DateTime.Now;
            // Field 11 is the last six characters of the 12-character reference, that is, its
            // random digits after the yyMMdd date. The amount is zero-padded to 12 digits, so 5000
            // becomes "000000005000". The sender card in field 63 differs from the account in
            // field 2.
            return FromVisa(type, new Dictionary<int, string>
            {
                { 2, accountNumber }, { 3, "260000" }, { 4, amount.ToString("D12") }, { 7, now.ToUniversalTime().ToString("MMddHHmmss") }, { 11, rrn.Substring(6) },
                { 12, now.ToString("HHmmss") }, { 13, now.ToString("MMdd") }, { 18, "5999" }, { 25, "00" }, { 32, "412345" }, { 37, rrn }, { 41, "VISAQR01" },
                { 43, "Luxor Crafts" }, { 49, "818" }, { 63, SenderToken("4987654321098765", "Nadia Samir") }
            });
        }

        /// <summary>
        /// Waits while the payment's mVisa row and its balance are kept in the background
        /// </summary>
        private static void Kept(string rrn, int merchantRefId, long amount)
        {
            // Passes Database.Kept the condition to wait for: that the mVisa transaction row for
            // this reference exists.
            Database.Kept(merchantRefId, amount, () => mVisaTransactionDBHelper.GetmVisaTransactionByReferenceNumber(rrn) != null);
        }

        [Fact]
        public void A_P2M_payment_to_an_mVisa_terminal_is_approved_and_stored_for_its_merchant()
        {
            // A 16-digit account number: "4", nine random digits and a fixed six-digit ending.
            var accountNumber = "4" + Numbers.Next(100000000, 999999999) + "123456";
            var terminal = NewTerminal(accountNumber);

            // The reference is today's yyMMdd plus six random digits, 12 characters in all.
            var response = P2M("0200", accountNumber, DateTime.Now.ToString("yyMMdd") + Numbers.Next(100000, 999999), 5000);

            Assert.Equal("00", response["39"]);
            var stored = TransactionDBHelper.GetTransaction(long.Parse(response["38"]));
            Assert.Equal(terminal.MerchantRefId, stored.MerchantRefId);
            Assert.Equal(5000, stored.Amount);
            Assert.Equal((int)TransactionTypeLookup.ConsumerPresented, stored.TxnTypeId);
            // The stored card number is the sender's card from field 63, masked to its first six
            // and last four digits, not the merchant's account from field 2.
            Assert.Equal("498765******8765", stored.CardNo);
        }

        [Fact]
        public void A_P2M_payment_is_reversed_by_the_Visa_network_for_its_whole_amount_only_and_each_reversal_is_acknowledged()
        {
            var accountNumber = "4" + Numbers.Next(100000000, 999999999) + "654321";
            var terminal = NewTerminal(accountNumber);
            // The payment and both reversals carry this same reference.
            var rrn = DateTime.Now.ToString("yyMMdd") + Numbers.Next(100000, 999999);
            var payment = long.Parse(P2M("0200", accountNumber, rrn, 7000)["38"]);
            // The reversals are sent only after this wait, so they meet a payment whose mVisa row
            // and balance are already written.
            Kept(rrn, terminal.MerchantRefId.Value, 7000);

            // The partial reversal of 3000 against the 7000 payment is sent first; the full
            // reversal of 7000 follows with the same reference.
            var partial = P2M("0420", accountNumber, rrn, 3000);
            var whole = P2M("0420", accountNumber, rrn, 7000);

            Assert.Equal("00", partial["39"]); // a reversal is acknowledged to the network, but one not of the whole amount is not stored
            Assert.False(partial.ContainsKey("38"));
            Assert.Equal("00", whole["39"]);
            var reversal = TransactionDBHelper.GetTransaction(long.Parse(whole["38"]));
            Assert.Equal(payment, reversal.OriginalTxnId);
            Assert.Equal(7000, reversal.Amount);
        }

        [Fact]
        public void A_P2M_payment_is_refunded_through_the_Visa_network_from_the_merchant_service_within_its_amount()
        {
            var accountNumber = "4" + Numbers.Next(100000000, 999999999) + "112233";
            var terminal = NewTerminal(accountNumber);
            var rrn = DateTime.Now.ToString("yyMMdd") + Numbers.Next(100000, 999999);
            // The stored payment is loaded because the refund request carries the whole
            // transaction.
            var payment = TransactionDBHelper.GetTransaction(long.Parse(P2M("0200", accountNumber, rrn, 5000)["38"]));
            Kept(rrn, terminal.MerchantRefId.Value, 5000);
            var user = Database.SignedInUser();
            // Posts a P2MRefundmVisa request through Users.Post under the signed-in user's
            // session, for the given amount of this payment.
            Common.Message.EBCMessages.P2MRefundmVisaRes Refund(decimal amount) => Users.Post<Common.Message.EBCMessages.P2MRefundmVisaRes>("MerchantService", "P2MRefundmVisa",
                new Common.Message.mVisaMessages.P2MRefundmVisaReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, Transaction = payment, Amount = amount });

            // The assertions show 20 being stored as 2000, so 60 stands for 6000, which is more
            // than the 5000 payment and must be refused; the refused call must leave no row.
            var tooMuch = Refund(60);
            var refund = Refund(20);

            Assert.NotEqual(Framework.Definitions.SuccessEnum.Success, tooMuch.Success);
            Assert.True(refund.Success == Framework.Definitions.SuccessEnum.Success, JsonConvert.SerializeObject(refund));
            // Counts only rows of the payment's own merchant that point back to it; the ID and
            // MerchantRefId parameters are filled from the payment object.
            var refunds = DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"OriginalTxnId\" = @ID AND \"MerchantRefId\" = @MerchantRefId", payment);
            Assert.Equal(2000, Assert.Single(refunds).Amount); // its aggregator's fee is its own transaction
        }
    }
}
