/*
 * Integration tests of the PWMS service's wallet calls. WalletMerchant inserts a fresh bank,
 * wallet account, transaction limit, merchant and primary terminal straight into the database with
 * random ids. The helpers then post requests through Users.Post, each signed with a secure hash
 * over a few of its fields, the PWMS secret key and the fixed time in When. The tests check the
 * answers and, where the service stores something, read the rows back through the DB helpers or
 * raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.PWMSMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using Xunit;

namespace SOLRANEX.Tests
{
    public class PWMSServiceTests
    {
        /// <summary>
        /// One shared generator for merchant ids, terminal ids and mobile numbers, so each test
        /// works on a merchant of its own.
        /// </summary>
        private static readonly Random Numbers = new Random();
        /// <summary>
        /// The fixed local time is sent in every request and is also hashed. Because it never
        /// changes, a helper's hash and the request it signs always cover the same time value.
        /// </summary>
        private const string When = "20261210120000";

        /// <summary>
        /// A wallet merchant of a bank with one terminal, its transactions at most 100 (pounds); answers the merchant
        /// </summary>
        private static Merchant WalletMerchant(out decimal terminalId)
        {
            // Insert returns the key of the column named in its second argument; the wallet, limit
            // and bank keys are then linked into the merchant.
            var walletId = (int)DataAccess.Insert(new WalletAccount { MobileNumber = "2011" + Numbers.Next(10000000, 99999999) }, "Id");
            var limitId = (int)DataAccess.Insert(new TransactionLimit { MaxTxnLimit = 100 }, "Id");
            var bankId = DataAccess.Insert(new Bank { Name = "Wallet bank", IsActive = true, InsertionDate = DateTime.Now }, "Id");
            var merchant = new Merchant { MerchantId = Numbers.Next(100000, 999999), MerchantName = "Wallet shop", BankId = bankId, WalletAccountId = walletId, TransactionLimitId = limitId, IsActive = true };
            // The merchant's generated key is written back so the terminal link and later
            // assertions can use it.
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            terminalId = Numbers.Next(10000000, 99999999);
            // The terminal shares the merchant's wallet account, and the TerminalMerchant row
            // marks it as the merchant's primary terminal.
            var nodeId = DataAccess.Insert(new Terminal { TerminalId = terminalId, WalletAccountId = walletId }, "NodeId");
            DataAccess.Insert(new TerminalMerchant { NodeId = nodeId, MerchantRefId = merchant.MerchantRefId, IsPrimary = true }, "Id");
            return merchant;
        }

        /// <summary>
        /// The secure hash PWMS signs a request with: its fields sorted by name, as name=value joined by &amp;
        /// </summary>
        private static string Hash(params string[] fields)
        {
            // Ordinal sorting makes the hash independent of argument order. For example,
            // Hash("DateTimeLocalTrxn=…", "AmountTrxn=5000") hashes
            // "AmountTrxn=5000&DateTimeLocalTrxn=…".
            return SecureHash.GenerateSecureHash(string.Join("&", fields.OrderBy(f => f, StringComparer.Ordinal)), MwServerConstants.PWMSSecretKey);
        }

        private static string MerchantHash(Merchant merchant)
        {
            // The merchant-level requests (limit check, push notification, password check) are
            // signed over only the merchant id and the fixed time.
            return Hash("CardAcceptorIDcode=" + merchant.MerchantId, "DateTimeLocalTrxn=" + When);
        }

        private static CheckMerchantLimitRes CheckLimit(Merchant merchant, decimal terminalId, decimal amount)
        {
            // MerchantLimitType, service code and method id are fixed values; only the amount
            // differs between the calls of a test.
            return Users.Post<CheckMerchantLimitRes>("PWMS.PWMSService", "CheckMerchantLimit", new CheckMerchantLimitReq
            {
                MerchantId = merchant.MerchantId, TerminalId = terminalId, AmountTrxn = amount, ServiceCode = "00", MethodId = MethodIdEnum.PWMSMethodInitiation,
                MerchantLimitType = 1, DateTimeLocalTrxn = When, SecureHash = MerchantHash(merchant)
            });
        }

        /// <summary>
        /// A null secureHash signs the request over amount, merchant id, terminal id and time. Any
        /// other value is sent as given, which lets a test send a hash that cannot match.
        /// </summary>
        private static WalletTrxnRes Pay(Merchant merchant, decimal terminalId, int amount, string reference, string secureHash = null)
        {
            return Users.Post<WalletTrxnRes>("PWMS.PWMSService", "ExecuteWallet", new WalletTrxnReq
            {
                CardAcceptorIDcode = merchant.MerchantId, CardAcceptorTerminalID = terminalId, AmountTrxn = amount, ServiceCode = "00", DateTimeLocalTrxn = When,
                ReferenceNumber = reference, SenderName = "Ali", SenderMobileNumber = "201222222222",
                SecureHash = secureHash ?? Hash("AmountTrxn=" + amount, "CardAcceptorIDcode=" + merchant.MerchantId, "CardAcceptorTerminalID=" + terminalId, "DateTimeLocalTrxn=" + When)
            });
        }

        [Fact]
        public void CheckMerchantLimit_allows_a_payment_within_the_merchants_transaction_limit_and_refuses_one_past_it()
        {
            var merchant = WalletMerchant(out var terminalId);

            // With the limit of 100 set by WalletMerchant, 50 falls within it and 150 exceeds it,
            // which the service reports as MaxTransaction.
            var within = CheckLimit(merchant, terminalId, 50);
            var past = CheckLimit(merchant, terminalId, 150);

            Assert.True(within.IsValidTransactionLimit);
            Assert.True(within.IsValidMerchantBalanceLimit);
            Assert.False(past.IsValidTransactionLimit);
            Assert.Equal((int)TransactionLimitStatus.MaxTransaction, past.TransactionLimitStatus);
        }

        [Fact]
        public void ExecuteWallet_stores_a_wallet_payment_once_and_refuses_a_request_with_a_wrong_hash()
        {
            var merchant = WalletMerchant(out var terminalId);
            var reference = "W-" + Guid.NewGuid().ToString("N");

            // The second call reuses the reference. The third gets a fresh one, so only the bad
            // hash sets it apart from a valid payment.
            var paid = Pay(merchant, terminalId, 5000, reference);
            var again = Pay(merchant, terminalId, 5000, reference);
            var forged = Pay(merchant, terminalId, 5000, "W-" + Guid.NewGuid().ToString("N"), "0BAD");

            // A single stored row for the reference shows the repeat was not stored a second time,
            // and both answers carry that row's ID.
            var stored = TransactionDBHelper.GetTransactionsByExternalReceiptNumber(reference);
            Assert.Single(stored);
            Assert.Equal(stored[0].ID, paid.ReferenceNumber);
            Assert.Equal(paid.ReferenceNumber, again.ReferenceNumber);
            Assert.Equal(5000, stored[0].Amount);
            Assert.Equal((int)TransactionTypeLookup.WalletSale, stored[0].TxnTypeId);
            Assert.Equal(merchant.MerchantRefId, stored[0].MerchantRefId);
            // A refused payment answers with reference number 0 and a message starting with ERR-.
            Assert.Equal(0, forged.ReferenceNumber);
            Assert.StartsWith("ERR-", forged.MWMessage);
        }

        [Fact]
        public void PushNotification_notifies_the_merchants_device_once_for_a_PWMS_transaction()
        {
            var merchant = WalletMerchant(out _);
            var user = Users.WithAccount("Wallet-1234");
            user.MerchantRefId = merchant.MerchantRefId;
            // The profile needs the merchant's key and a unique device token before the
            // notification is posted, so the pushed text can be looked up by that token.
            user.FBToken = "device-" + Guid.NewGuid().ToString("N");
            UserProfileDBHelper.SaveUserProfile(user);
            var request = new PushNotificationReq
            {
                MerchantId = merchant.MerchantId, PWMSTxnId = Numbers.Next(1, int.MaxValue), FromName = "Ali", FormatAmount = "50.00 EGP", NotificationType = 0,
                DateTimeLocalTrxn = When, SecureHash = MerchantHash(merchant)
            };

            // The same request is posted twice and both answer Success, yet the query at the end
            // expects only one UserNotification row for the transaction id.
            Assert.Equal("Success", Users.Post<PushNotificationRes>("PWMS.PWMSService", "PushNotification", request).MWMessage);
            Assert.Equal("Success", Users.Post<PushNotificationRes>("PWMS.PWMSService", "PushNotification", request).MWMessage);

            string pushed = null;
            // Polls up to 50 times, 100 ms apart (about 5 seconds), for the text last pushed to
            // the device token.
            for (var i = 0; i < 50 && pushed == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                pushed = Users.LastText(user.FBToken);
            }
            Assert.Equal("Ali paid you 50.00 EGP", pushed);
            // The @PWMSTxnId parameter is bound from the request object's property of that name.
            Assert.Single(DataAccess.Query<UserNotification>("SELECT * FROM \"UserNotification\" WHERE \"PWMSTransId\" = @PWMSTxnId", request));
        }

        [Fact]
        public void ValidatePassword_tells_whether_the_password_is_the_merchant_users()
        {
            var merchant = WalletMerchant(out _);
            var user = Users.WithAccount("Wallet-1234");
            user.MerchantRefId = merchant.MerchantRefId;
            UserProfileDBHelper.SaveUserProfile(user);
            // The password is encrypted with RC5DataEncryption before it is sent, and the same
            // merchant hash signs both attempts.
            Func<string, ValidatePasswordRes> validate = password => Users.Post<ValidatePasswordRes>("PWMS.PWMSService", "ValidatePassword", new ValidatePasswordReq
            {
                MerchantId = merchant.MerchantId, Password = RC5DataEncryption.EncryptData(password), DateTimeLocalTrxn = When, SecureHash = MerchantHash(merchant)
            });

            Assert.Equal(SuccessEnum.Success, validate("Wallet-1234").Success);
            Assert.Equal(SuccessEnum.Failure, validate("Wallet-9999").Success);
        }

        [Fact]
        public void UnregisterMerchant_deactivates_the_merchant_and_refuses_an_unknown_one()
        {
            var merchant = WalletMerchant(out _);
            // The merchant id is a parameter so the same call can name a merchant that does not
            // exist; the hash is built over whichever id is passed.
            Func<decimal, UnregisterWalletMerchantRes> unregister = merchantId => Users.Post<UnregisterWalletMerchantRes>("PWMS.PWMSService", "UnregisterMerchant", new UnregisterWalletMerchantReq
            {
                MerchantId = merchantId, Mobile = 201222222222, DateTimeLocalTrxn = When, SecureHash = Hash("CardAcceptorIDcode=" + merchantId, "DateTimeLocalTrxn=" + When)
            });

            Assert.Equal("Success", unregister(merchant.MerchantId).MWMessage);
            // WalletMerchant draws merchant ids from 100000 upward, so id 1 names none of the
            // merchants these tests create.
            Assert.StartsWith("ERR-", unregister(1).MWMessage);

            // Reading the merchant back shows that the successful call cleared IsActive.
            Assert.False(MerchantDBHelper.GetMerchant(merchant.MerchantRefId).IsActive);
        }

        [Fact]
        public void A_wallet_payment_is_refunded_through_the_wallet_system_by_a_bank_user()
        {
            var merchant = WalletMerchant(out var terminalId);
            // The payment goes through ExecuteWallet, so its ReferenceNumber is the transaction id
            // that the refund names.
            var paid = Pay(merchant, terminalId, 5000, "W-" + Guid.NewGuid().ToString("N"));
            DataAccess.Execute("UPDATE \"Merchant\" SET \"IsTerminalsActive\" = true WHERE \"MerchantRefId\" = @MerchantRefId", merchant); // refunds need active terminals
            var user = Users.WithAccount("Refund-1234");
            user.CurrentSessionId = Guid.NewGuid().ToString();
            // Gives the user the merchant's bank, a new session id and a current last activity
            // time, so RefundTransaction runs as a bank user with a live session.
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"BankId\" = @bankId, \"CurrentSessionId\" = @session, \"LastActivityDate\" = now() WHERE \"UserId\" = @userId",
                new { bankId = merchant.BankId, session = user.CurrentSessionId, userId = user.UserId });

            // Refunds 20 of the 5000 paid, with the user's password sent in the request.
            var refund = Users.Post<Common.Message.TransactionMessages.RefundTransactionRes>("TransactionService", "RefundTransaction", new Common.Message.TransactionMessages.RefundTransactionReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName, UserPassword = "Refund-1234",
                TransactionId = paid.ReferenceNumber, Amount = 20, RefundReason = "returned"
            });

            // On failure the whole response is serialized into the assertion message.
            Assert.True(refund.Success == Framework.Definitions.SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(refund));
            Assert.False(string.IsNullOrEmpty(refund.ExternalTxnId)); // the wallet system's refund transfer
        }
    }
}
