/*
 * Checks ValidateShadowBalance.ShadowBalanceCheckLimit against one new merchant that has a minimum
 * amount, a one-per-day count and a balance row with a cap. Each check call builds a fresh
 * validator and request for a transaction type and an amount string. Sales are tested against the
 * minimum and the cap, refunds against the balance, and finally a saved transaction fills the
 * daily count. The assertions run in order, and the later ones expect the balance as the earlier
 * sale left it.
 */
using System;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.BalanceManagement;
using Framework.Core;
using SOLRANEX.DBHelper;
using TransactionType = Common.Constants.TransactionType;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// The shadow balance's rules, as the payment and refund operations check them before a host is asked
    /// </summary>
    public class ShadowBalanceTests
    {
        /// <summary>
        /// A static constructor runs once, before this class's test.
        /// </summary>
        static ShadowBalanceTests()
        {
            // Forces the type initializer of Database to run now rather than on its first use.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Database).TypeHandle);
        }

        [Fact]
        public void A_payment_past_the_merchant_s_limits_or_maximum_balance_and_a_refund_past_its_balance_are_refused()
        {
            var bankId = DataAccess.Insert(new Bank { Name = "Balances " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            // The merchant's limit row allows at least 5 per transaction and one transaction a
            // day.
            var merchant = new Merchant { MerchantName = "Aswan Spices", BankId = bankId, MerchantId = new Random().Next(100000000, 999999999), IsActive = true,
                TransactionLimitId = (int)DataAccess.Insert(new TransactionLimit { MinTxnAmount = 5, MaxTxnCountDay = 1 }, "Id") }; // pounds
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            // A balance of 1000 with a cap of 5000, in the same units as the amount strings.
            DataAccess.Insert(new AMSBalance { MerchantRefID = merchant.MerchantRefId, Balance = 1000, MaxBalanceLimit = 5000, LastUpdateDate = DateTime.Now }, "AMSBalanceId");
            // Only the type and amount change between checks. The currency and terminal are fixed.
            Func<TransactionType, string, ValidateShadowBalanceRes> check = (type, amount) => new ValidateShadowBalance().ShadowBalanceCheckLimit(
                new ValidateShadowBalanceReq { CurrentMerchant = merchant, TxnAmount = amount, TxnTypeId = (int)type, CurrencyId = 818, TerminalId = "1" });

            // The test expects "400" to fall under the 5 pound minimum, which means amounts are
            // read in hundredths: 4.00.
            Assert.Equal(MwServerConstants.MinTransactionLimit, check(TransactionType.Sale, "400").ErrorMessage);
            Assert.True(check(TransactionType.Sale, "3000").Success); // held: the balance is 40.00
            // 4000 held plus 2000 gives 6000, over the 5000 cap, so the sale is refused.
            Assert.Equal(MwServerConstants.MerchantMaxBalanceLimitExceeded, check(TransactionType.Sale, "2000").ErrorMessage);
            // A refund of 5000 is more than the 4000 held.
            Assert.Equal(MwServerConstants.InsufficientFunds, check(TransactionType.Refund, "5000").ErrorMessage);
            Assert.True(check(TransactionType.Refund, "1000").Success);
            // Writes a transaction dated today for this merchant, which fills the count of one a
            // day.
            TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 3000, MerchantRefId = merchant.MerchantRefId, CurrencyId = 818 });
            // 600 (6.00) clears the minimum, so the refusal can only come from the daily count.
            Assert.Equal(MwServerConstants.ReachedMaxCountTransactionDaily, check(TransactionType.Sale, "600").ErrorMessage);
        }
    }
}
