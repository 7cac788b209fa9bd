/*
 * Runs card sales end to end inside this test process. The static constructor switches on the NPS
 * listener and NPS login parameters, starts this process's server and NPS TCP listener, and waits
 * for the login; the class fixture logs off and disconnects once the tests finish. Each test
 * builds its own bank, merchant and terminal through NewShop, so rows queried by MerchantRefId
 * belong to that test alone. Sale signs a 0200 request and runs ExecuteTransaction directly, while
 * refunds and voids go through the host's TransactionService as a user from BankUser. Each test
 * then reads the merchant's Transaction rows in ID order to check amounts, response codes and
 * links to original sales.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.NPSManagement;
using SOLRANEX.Utilities;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// Card sales on a POS terminal, sent by ExecuteTransaction (the operation the Cube service's Execute runs) to the NPS host's stand-in
    /// </summary>
    public class CardTransactionTests : IClassFixture<CardTransactionTests.NPSConnection>
    {
        /// <summary>
        /// Ends this process's NPS listener when the tests are done (logged off and disconnected, its next logon fails and
        /// it stops), as the test host cannot unload the tests while it runs
        /// </summary>
        public class NPSConnection : IDisposable
        {
            /// <summary>
            /// xUnit calls this once, after every test of the class has run. IsLogoff is set before
            /// Disconnect so the flag is already in place when the connection drops.
            /// </summary>
            public void Dispose()
            {
                NPSCommunicator.Instance.IsLogoff = true;
                NPSCommunicator.Instance.Disconnect();
            }
        }

        /// <summary>
        /// Shared by every test for terminal ids, merchant ids and trace numbers. Random values
        /// make clashes with rows from earlier runs unlikely, but they do not rule them out.
        /// </summary>
        private static readonly Random Numbers = new Random();
        /// <summary>
        /// Serves both as the HostID of MPGS sales and as the key used to look up the host row
        /// whose HostRefId the bank host points to. It also appears as the port in the MPGS
        /// account's URL.
        /// </summary>
        private const int MPGSHostId = 8095;

        /// <summary>
        /// Runs once, before the first test of the class. A failed login here does not throw, so
        /// the tests still run against whatever state the login reached.
        /// </summary>
        static CardTransactionTests()
        {
            // Forces Users' static constructor to run first, so the host and its counterparts
            // exist before the parameters are saved and the listener starts.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the host and the NPS stand-in
            foreach (var parameter in new[] { ConfParameterConstants.NPSListnerEnabled, ConfParameterConstants.UseNPSLogin })
            {
                // A missing parameter gets a new row that carries only its name. Either way the
                // row is saved with the value "true".
                var row = SysConfigurationManager.GetConfParameter(parameter) ?? new ConfParameter { ParamName = parameter };
                row.ParamValue = "true";
                ConfParameterDBHelper.SaveConfParameter(row);
            }
            // this process's connection to the NPS host, as the host's NPSLogin starts it
            Framework.Core.MWServer.Instance.InitMWServer(null);
            NPSManager.SetNPSConfigure();
            NPSManager.StartTCPListner();
            // Polls at most 40 times, 250 ms apart, which is about ten seconds. It stops early as
            // soon as IsLoggedIn turns true.
            for (var i = 0; i < 40 && !NPSCommunicator.Instance.IsLoggedIn; i++)
            {
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// Holds what the tests need from a shop: the merchant with its generated MerchantRefId,
        /// the terminal id as requests send it, and the bank id used for users and per-bank
        /// parameters.
        /// </summary>
        private class Shop
        {
            public Merchant Merchant;
            public decimal TerminalId;
            public long BankId;
        }

        /// <summary>
        /// A signed-in user of the shop's bank (password Refund-1234), who refunds and voids its transactions through the TransactionService
        /// </summary>
        private static UserProfile BankUser(Shop shop)
        {
            var user = Users.WithAccount("Refund-1234");
            // A fresh session id is generated here and written to the database on the next line.
            // LastActivityDate = now() makes the service see an active session, and BankId ties
            // the user to the shop's bank.
            user.CurrentSessionId = Guid.NewGuid().ToString();
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"BankId\" = @bankId, \"CurrentSessionId\" = @session, \"LastActivityDate\" = now() WHERE \"UserId\" = @userId",
                new { bankId = shop.BankId, session = user.CurrentSessionId, userId = user.UserId });
            return user;
        }

        /// <summary>
        /// Inserts, in order, a bank, its configuration, the merchant, an MPGS account when mpgs is
        /// true, the terminal and its primary TerminalMerchant link. Each step uses a key returned
        /// by an earlier one. A null transactionLimitId leaves the merchant without a limit.
        /// </summary>
        private static Shop NewShop(int? transactionLimitId = null, bool mpgs = false)
        {
            var bankId = DataAccess.Insert(new Bank { Name = "Cards " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsEcommerce = true, IsEcommerce_NPS = true }, "Id");
            // Terminal ids have 8 digits (10000000 to 99999999) and merchant ids have 9 digits.
            var shop = new Shop { TerminalId = Numbers.Next(10000000, 99999999), BankId = bankId };
            shop.Merchant = new Merchant { MerchantName = "Cairo Shoes", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true, IsTerminalsActive = true, IsSingleMessageForMeeza = true, IsMeeza = true, CategoryCodeId = 5661,
                TransactionLimitId = transactionLimitId, IsMPGS = mpgs };
            // The generated key is written back to the merchant object because the MPGS account
            // and the terminal rows both reference it.
            shop.Merchant.MerchantRefId = (int)DataAccess.Insert(shop.Merchant, "MerchantRefId");
            if (mpgs)
            {
                // the merchant's MPGS account at the bank's MPGS host (credentials RC4-encrypted as the portal saves them)
                var bankHostId = (int)DataAccess.Insert(new BankHost { BankId = bankId, HostRefId = HostsDBHelper.GetHostByHostId(MPGSHostId).HostRefId }, "Id");
                DataAccess.Insert(new MPGSAccount { MerchantRefId = shop.Merchant.MerchantRefId, BankId = bankId, BankHostId = bankHostId, MerchantName = SOLRANEX.Security.RC4DataEncryption.EncryptData("TESTSHOES"),
                    UserName = SOLRANEX.Security.RC4DataEncryption.EncryptData("merchant.TESTSHOES"), Password = SOLRANEX.Security.RC4DataEncryption.EncryptData("secret"), URL = SOLRANEX.Security.RC4DataEncryption.EncryptData("127.0.0.1:8095") }, "Id");
            }
            // The terminal is inserted active, card-enabled and of the MobilePOS type. Its
            // returned NodeId is needed for the TerminalMerchant link.
            var nodeId = DataAccess.Insert(new Terminal { TerminalId = shop.TerminalId, Name = "Shoes POS", MerchantRefId = shop.Merchant.MerchantRefId, BankId = bankId, Status = (int)Status.ACTIVE, IsCard = true, TerminalTypeId = (int)TerminalTypes.MobilePOS }, "NodeId");
            DataAccess.Insert(new TerminalMerchant { NodeId = nodeId, MerchantRefId = shop.Merchant.MerchantRefId, IsPrimary = true }, "Id");
            return shop;
        }

        /// <summary>
        /// A POS card sale of the amount (piasters) signed as the terminal signs it
        /// </summary>
        private static ExecuteTransactionRes Sale(Shop shop, string amount, int hostId = NPSConstants.NPSHostId, string hostName = "NPS")
        {
            // Amounts are in piasters, so "15000" is 150.00 in currency 818. The trace number is a
            // random value padded to six digits, so 42 becomes "000042".
            var request = new ExecuteTransactionReq
            {
                MessageTypeID = MessageTypeConstants.MT0200, ProcessingCode = "000000", AmountTrxn = amount, CurrencyCodeTrxn = "818",
                CardAcceptorIDcode = shop.Merchant.MerchantId.ToString(), CardAcceptorTerminalID = shop.TerminalId.ToString(), HostID = hostId,
                DateTimeLocalTrxn = Database.LocalTime(), SystemTraceNr = Numbers.Next(1, 999999).ToString("D6"),
                HostName = hostName, POSEntryMode = "011", PAN = "5078031234567890", DateExpiration = "2812"
            };
            // SortedDictionary orders the keys with the default string comparer, so the joined
            // "key=value&..." text does not depend on insertion order. Only these eight fields are
            // signed; the PAN, expiry and host fields are not.
            var signed = new SortedDictionary<string, string>
            {
                { MwServerConstants.AmountTrxn, request.AmountTrxn }, { MwServerConstants.CardAcceptorTerminalID, request.CardAcceptorTerminalID },
                { MwServerConstants.CardAcceptorIDcode, request.CardAcceptorIDcode }, { MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn },
                { MwServerConstants.MessageTypeID, request.MessageTypeID }, { MwServerConstants.POSEntryMode, request.POSEntryMode },
                { MwServerConstants.ProcessingCode, request.ProcessingCode }, { MwServerConstants.SystemTraceNr, request.SystemTraceNr }
            };
            request.SecureHash = SOLRANEX.Security.SecureHash.GenerateSecureHash(string.Join("&", signed.Select(p => p.Key + "=" + p.Value)), MwServerConstants.TerminalSecretKey);
            // Runs the operation in this process rather than through the host, which is why this
            // class opens its own NPS connection.
            return new Framework.Core.ExecuteTransaction().ExecuteOperation(request);
        }

        [Fact]
        public void A_sale_is_approved_by_the_NPS_host_and_stored_and_one_it_declines_is_stored_as_declined()
        {
            var shop = NewShop();

            var approved = Sale(shop, "15000");
            // Both sales use the same shop, so the approved row comes before the declined row in
            // ID order.
            var declined = Sale(shop, "0"); // the stand-in declines an amount of zero: 13, invalid amount

            Assert.True(approved.Success, Newtonsoft.Json.JsonConvert.SerializeObject(approved));
            Assert.Equal("00", approved.ActionCode);
            Assert.False(declined.Success);
            Assert.Equal("13", declined.ActionCode);
            var stored = DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"MerchantRefId\" = @id ORDER BY \"ID\"", new { id = shop.Merchant.MerchantRefId });
            // Amounts are stored as sent, in piasters, including the declined 0.
            Assert.Equal(new decimal?[] { 15000, 0 }, stored.Select(t => t.Amount));
            // Action codes are stored as integers, so "00" becomes 0 and "13" becomes 13.
            Assert.Equal(new int?[] { 0, 13 }, stored.Select(t => t.ResponseCode));
            // The approval code returned to the terminal is the AuthCode of the first stored row.
            Assert.Equal(approved.ApprovalCode, stored[0].AuthCode);
            Assert.All(stored, t => Assert.Equal((int)TransactionTypeLookup.Sale, t.TxnTypeId));
        }

        [Fact]
        public void A_sale_through_the_MPGS_gateway_is_stored_approved_or_declined_and_refunded_and_voided_from_the_host()
        {
            var shop = NewShop(mpgs: true);
            var user = BankUser(shop);

            var approved = Sale(shop, "15000", MPGSHostId, "MPGS");
            var declined = Sale(shop, "0", MPGSHostId, "MPGS"); // the stand-in declines an amount of zero: 05
            var toVoid = Sale(shop, "6000", MPGSHostId, "MPGS");
            // 21000 is the sum of the two approved sales (15000 + 6000); the declined 0 adds
            // nothing to it.
            Database.Kept(shop.Merchant.MerchantRefId, 21000);
            // The refund Amount is in pounds, so 40 is stored as 4000 piasters. It refers to the
            // approved sale by its SystemReference.
            var refund = Users.Post<Common.Message.TransactionMessages.RefundTransactionRes>("TransactionService", "RefundTransaction", new Common.Message.TransactionMessages.RefundTransactionReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName, UserPassword = "Refund-1234",
                TransactionId = approved.SystemReference, Amount = 40, PAN = "5078031234567890", ExpiryDate = "2812", RefundReason = "returned"
            });
            // The void request takes an int transaction id, so the SystemReference is narrowed
            // here.
            var voided = Users.Post<Common.Message.TransactionMessages.VoidAuthTransactionRes>("TransactionService", "VoidAuthTransaction", new Common.Message.TransactionMessages.VoidAuthTransactionReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName, UserPassword = "Refund-1234", TransactionId = (int)toVoid.SystemReference
            });

            Assert.True(approved.Success, Newtonsoft.Json.JsonConvert.SerializeObject(approved));
            Assert.Equal("00", approved.ActionCode);
            Assert.Equal("05", declined.ActionCode);
            Assert.True(refund.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(refund));
            Assert.True(voided.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(voided));
            var stored = DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"MerchantRefId\" = @id ORDER BY \"ID\"", new { id = shop.Merchant.MerchantRefId });
            // Five rows in ID order: three sales, the 4000 refund, and the void, which carries the
            // voided sale's full 6000.
            Assert.Equal(new decimal?[] { 15000, 0, 6000, 4000, 6000 }, stored.Select(t => t.Amount));
            Assert.Equal(new int?[] { 0, 5, 0, 0, 0 }, stored.Select(t => t.ResponseCode));
            // Only the refund and void rows point back to a sale; the three sales have no
            // original.
            Assert.Equal(new long?[] { null, null, null, approved.SystemReference, toVoid.SystemReference }, stored.Select(t => t.OriginalTxnId));
        }

        [Fact]
        public void A_sale_above_the_merchant_s_transaction_limit_is_refused_before_the_host_is_asked()
        {
            // The limit is 100 pounds, and the sale of 15000 piasters (150.00) exceeds it.
            var shop = NewShop((int)DataAccess.Insert(new TransactionLimit { MaxTxnLimit = 100 }, "Id")); // pounds

            var refused = Sale(shop, "15000");

            Assert.False(refused.Success);
            // A null action code shows that no host answered the request.
            Assert.Null(refused.ActionCode);
            Assert.EndsWith("LimitedExceeded", refused.MWMessage);
            // The query keeps only approved rows (ResponseCode 0), so it does not depend on
            // whether a refused row was stored.
            Assert.Empty(DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"MerchantRefId\" = @id AND \"ResponseCode\" = 0", new { id = shop.Merchant.MerchantRefId }));
        }

        [Fact]
        public void A_stored_NPS_sale_is_refunded_from_the_host_offline_while_it_is_not_settled()
        {
            var shop = NewShop();
            var sale = Sale(shop, "15000");
            var user = BankUser(shop);
            Database.Kept(shop.Merchant.MerchantRefId, 15000);

            var refund = Users.Post<Common.Message.TransactionMessages.RefundTransactionRes>("TransactionService", "RefundTransaction", new Common.Message.TransactionMessages.RefundTransactionReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName, UserPassword = "Refund-1234",
                TransactionId = sale.SystemReference, Amount = 40, PAN = "5078031234567890", ExpiryDate = "2812", RefundReason = "returned"
            });

            Assert.True(refund.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(refund));
            var stored = DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"MerchantRefId\" = @id ORDER BY \"ID\"", new { id = shop.Merchant.MerchantRefId });
            // Only two rows exist: the sale and its refund.
            Assert.Equal(2, stored.Count);
            // The refund's TxnTypeId is checked below, and its OriginalTxnId must point to the
            // sale.
            Assert.Equal(4000, stored[1].Amount); // 40.00, offline: no host is asked while the sale is not settled
            Assert.Equal((int)TransactionTypeLookup.OfflineRefundMeeza, stored[1].TxnTypeId);
            Assert.Equal(sale.SystemReference, stored[1].OriginalTxnId);
        }

        [Fact]
        public void A_sale_is_refunded_twice_in_part_where_its_bank_allows_more_refunds_and_no_more_than_is_left()
        {
            var shop = NewShop();
            var sale = Sale(shop, "15000");
            var user = BankUser(shop);
            Database.Kept(shop.Merchant.MerchantRefId, 15000);
            // BankId scopes this parameter row to the shop's bank alone.
            ConfParameterDBHelper.SaveConfParameter(new ConfParameter { BankId = shop.BankId, ParamName = ConfParameterConstants.EnableMultiRefundTransactionPerBank, ParamValue = "true" });
            Func<decimal, Common.Message.TransactionMessages.RefundTransactionRes> refund = amount => Users.Post<Common.Message.TransactionMessages.RefundTransactionRes>("TransactionService",
                "RefundTransaction", new Common.Message.TransactionMessages.RefundTransactionReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, UserName = user.UserName,
                    UserPassword = "Refund-1234", TransactionId = sale.SystemReference, Amount = amount, PAN = "5078031234567890", ExpiryDate = "2812", RefundReason = "returned" });

            var first = refund(40);
            var second = refund(50);
            // After 40 + 50 = 90 of the 150 pounds, 60 is left, so the 70 refund exceeds it.
            var third = refund(70); // 60.00 is left

            Assert.True(first.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(first));
            Assert.True(second.Success == SuccessEnum.Success, Newtonsoft.Json.JsonConvert.SerializeObject(second));
            Assert.Equal(MwServerConstants.InvalidTransactionMultiRefundAmount, third.Errors.Single());
            var stored = DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"MerchantRefId\" = @id ORDER BY \"ID\"", new { id = shop.Merchant.MerchantRefId });
            // The third refund stores no row, so only the sale and the two accepted refunds
            // remain.
            Assert.Equal(new decimal?[] { 15000, 4000, 5000 }, stored.Select(t => t.Amount));
            // 9000 is 4000 + 5000 in piasters, the total of the two accepted refunds.
            Assert.Equal(9000, stored[0].TotalAmountRefunded);
        }
    }
}
