using Common.Message.MerchantMessages;
using Common.Message.Framework.core;
using Common.Constants;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace SOLRANEX.DBHelper
{
    public static class ShadowBalanceDBHelper
    {
        /// <summary>
        /// One lock object per merchant ref id, kept for the life of the process. It orders
        /// requests only within this process.
        /// </summary>
        private static readonly ConcurrentDictionary<long, object> MerchantLocks = new ConcurrentDictionary<long, object>();
        /// <summary>
        /// Runs a shadow-balance request on the merchant's running amounts (in piasters). The merchant's balance is its AMS
        /// balance with the running debits (payments to it) added and the running credits (refunds) taken off. Update and
        /// check refuse a payment past one of the merchant's transaction limits (LimitPassed), a payment that takes the balance past its
        /// maximum (unless ExcludeBalanceLimit) and a refund past the balance; update then holds the amount as running.
        /// Fail and complete take a held amount off the running ones (complete: the AMS balance holds it now).
        /// </summary>
        public static UpdateShadowBalance UpdateShadowBalance(ShadowBalanceReq requestParameter)
        {
            // inside a caller's TransactionScope the merchant's row stays locked until the scope commits, so the process lock
            // is not taken there: a payment waiting for the row while holding it would block the scope's next update for good
            var merchantLock = System.Transactions.Transaction.Current == null ? MerchantLocks.GetOrAdd(requestParameter.MerchantRefId, _ => new object()) : new object();
            lock (merchantLock)
            {
            // With no row yet, a new one is used. It is saved only when a running amount changes.
            var shadow = DataAccess.QueryFirst<ShadowBalance>("SELECT * FROM \"ShadowBalance\" WHERE \"MerchantRefId\" = @MerchantRefId", requestParameter)
                ?? new ShadowBalance { MerchantRefId = requestParameter.MerchantRefId, BankId = requestParameter.BankId };
            var ams = AMSBalanceDBHelper.GetMerchantAMSBalance(requestParameter.MerchantRefId);
            var isDebit = requestParameter.TrxnAction == (int)TxnAction.Debit;
            // For example, AMS balance 10000 with RunningDR 2500 and RunningCR 1000 gives 11500.
            // No AMS row counts as 0.
            var balance = (ams?.Balance ?? 0) + shadow.RunningDR - shadow.RunningCR;
            var result = new UpdateShadowBalance
            {
                OldBalance = balance,
                CurrentRunningCR = shadow.RunningCR,
                CurrentRunningDR = shadow.RunningDR,
                CurrentRunningCRCount = shadow.RunningCRCount.ToString(),
                TrxnStatus = true
            };
            var method = (MethodIdForUpdateShadowBalance)requestParameter.MethodId;
            if (method == MethodIdForUpdateShadowBalance.UpdateShadowBalance && requestParameter.TransactionType == (int)TransactionType.R2P)
            {
                method = MethodIdForUpdateShadowBalance.CheckBalanceLimit; // a request to pay is checked: its payment is held and completed when it is paid
            }
            if (method == MethodIdForUpdateShadowBalance.UpdateShadowBalance || method == MethodIdForUpdateShadowBalance.CheckBalanceLimit)
            {
                var merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId);
                var limit = merchant?.TransactionLimitId == null ? null : TransactionLimitDBHelper.GetTransactionLimit(merchant.TransactionLimitId.Value);
                // Limits are in whole units and amounts in piasters. DecimalPlace 2 gives 100, so
                // a limit of 50 is compared with 5000.
                var unit = (decimal)Math.Pow(10, requestParameter.DecimalPlace);
                if (isDebit && limit != null)
                {
                    result.TransactionLimitStatus = (int)LimitPassed(limit, requestParameter.MerchantRefId, requestParameter.TrxnAmount, unit);
                }
                // No AMS row, or a maximum of null or 0, means there is no maximum. Reaching it
                // exactly passes: balance 9000, maximum 10000, a payment of 1000 passes and 1001
                // fails. A limit already passed skips these checks.
                if (result.TransactionLimitStatus == 0 && isDebit && !requestParameter.ExcludeBalanceLimit && ams?.MaxBalanceLimit > 0
                    && balance + requestParameter.TrxnAmount > ams.MaxBalanceLimit)
                {
                    result.TransactionLimitStatus = (int)TransactionLimitStatus.MaxBalanceLimit;
                }
                else if (result.TransactionLimitStatus == 0 && !isDebit && requestParameter.TrxnAmount > balance)
                {
                    result.TransactionLimitStatus = (int)enuTransactionLimitStatus.MerchantHasNoEnoughBalance;
                }
                result.TrxnStatus = result.TransactionLimitStatus == 0;
            }
            // Update holds (+1), check changes nothing (0) and every other method releases (-1).
            var sign = method == MethodIdForUpdateShadowBalance.UpdateShadowBalance ? 1 : method == MethodIdForUpdateShadowBalance.CheckBalanceLimit ? 0 : -1;
            // Fail and complete skip the checks above, so their status stays true and they always
            // release.
            if (result.TrxnStatus && sign != 0)
            {
                if (isDebit)
                {
                    // The floor at 0 keeps a release of more than is held, or a second release,
                    // from making a running amount or count negative.
                    shadow.RunningDR = Math.Max(0, shadow.RunningDR + sign * requestParameter.TrxnAmount);
                    shadow.RunningDRCount = Math.Max(0, shadow.RunningDRCount + sign);
                }
                else
                {
                    shadow.RunningCR = Math.Max(0, shadow.RunningCR + sign * requestParameter.TrxnAmount);
                    shadow.RunningCRCount = Math.Max(0, shadow.RunningCRCount + sign);
                }
                shadow.Id = DataAccess.Save(shadow, "Id");
            }
            result.NewRunningCR = shadow.RunningCR;
            result.NewRunningDR = shadow.RunningDR;
            result.NewRunningCRCount = shadow.RunningCRCount.ToString();
            // For a check, or a refused request, this equals OldBalance.
            result.CurrentBalance = (ams?.Balance ?? 0) + shadow.RunningDR - shadow.RunningCR;
            return result;
            }
        }
        /// <summary>
        /// The first of the merchant's transaction limits (in units, the amounts in piasters) that a payment passes: its least
        /// and most, and the most of the day's and the month's stored payments (amount and, for the day, count)
        /// </summary>
        private static TransactionLimitStatus LimitPassed(TransactionLimit limit, int merchantRefId, decimal amount, decimal unit)
        {
            // Amounts equal to a limit pass.
            if (limit.MinTxnAmount.HasValue && amount < limit.MinTxnAmount.Value * unit)
            {
                return TransactionLimitStatus.MinTransaction;
            }
            if (limit.MaxTxnLimit.HasValue && amount > limit.MaxTxnLimit.Value * unit)
            {
                return TransactionLimitStatus.MaxTransaction;
            }
            // A transaction counts as a refund by its own flag or by its type's. The payment being
            // checked is not stored yet, hence the +1 and + amount below. Amounts only held as
            // running are not counted. CURRENT_DATE is the database's day.
            var today = DataAccess.QueryFirst<PaymentsTotal>("SELECT COUNT(*) AS \"Count\", COALESCE(SUM(\"Amount\"), 0) AS \"Amount\" FROM \"Transaction\" " +
                "WHERE \"MerchantRefId\" = @merchantRefId AND NOT (\"IsRefund\" OR \"TxnTypeId\" IN (SELECT \"TransactionTypeId\" FROM \"TransactionTypes\" WHERE \"IsRefund\")) AND \"Date\" >= CURRENT_DATE", new { merchantRefId });
            // For example, a daily maximum of 10 with 10 payments stored today refuses the 11th.
            if (limit.MaxTxnCountDay.HasValue && today.Count + 1 > limit.MaxTxnCountDay.Value)
            {
                return TransactionLimitStatus.MaxCountTransactionDaily;
            }
            if (limit.DailyLimitAmount.HasValue && today.Amount + amount > limit.DailyLimitAmount.Value * unit)
            {
                return TransactionLimitStatus.MaxAmountTransactionDaily;
            }
            // Counts from the first day of the database's current month.
            var month = DataAccess.QueryFirst<decimal>("SELECT COALESCE(SUM(\"Amount\"), 0) FROM \"Transaction\" " +
                "WHERE \"MerchantRefId\" = @merchantRefId AND NOT (\"IsRefund\" OR \"TxnTypeId\" IN (SELECT \"TransactionTypeId\" FROM \"TransactionTypes\" WHERE \"IsRefund\")) AND \"Date\" >= date_trunc('month', now())", new { merchantRefId });
            if (limit.MonthlyLimitAmount.HasValue && month + amount > limit.MonthlyLimitAmount.Value * unit)
            {
                return TransactionLimitStatus.MaxAmountTransactionMonthly;
            }
            // 0 means no limit was passed, and the caller tests for 0.
            return 0;
        }

        private class PaymentsTotal
        {
            /// <summary>
            /// This is a long because COUNT(*) is bigint in PostgreSQL.
            /// </summary>
            public long Count { get; set; }
            public decimal Amount { get; set; }
        }

        /// <summary>
        /// Whether a merchant (of the bank, where one is given) has transactions running: amounts not settled yet
        /// </summary>
        public static bool CheckRunningTrxn(long? bankId = null)
        {
            // Either running amount being non-zero counts. A null bankId looks at every bank.
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"ShadowBalance\" WHERE (\"RunningCR\" <> 0 OR \"RunningDR\" <> 0) " +
                "AND (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint))", new { bankId });
        }
        /// <summary>
        /// The merchant's balances: its running (shadow) balance and its AMS balance
        /// </summary>
        public static List<MerchantBalance> GetMerchantBalance(int merchantRefId)
        {
            // shadowBalance is RunningDR minus RunningCR, or 0 when the merchant has no shadow
            // row. A missing AMS row likewise gives 0.
            return DataAccess.Query<MerchantBalance>("SELECT m.\"MerchantId\"::text AS \"MerchantId\", m.\"MerchantName\", m.\"AcquirerId\", COALESCE(s.\"RunningDR\" - s.\"RunningCR\", 0) AS \"shadowBalance\", " +
                "COALESCE(a.\"Balance\", 0) AS \"amsBalance\", COUNT(*) OVER ()::int AS \"TotalCount\" FROM \"Merchant\" m LEFT JOIN \"ShadowBalance\" s ON s.\"MerchantRefId\" = m.\"MerchantRefId\" " +
                "LEFT JOIN \"AMSBalance\" a ON a.\"MerchantRefID\" = m.\"MerchantRefId\" WHERE m.\"MerchantRefId\" = @merchantRefId", new { merchantRefId });
        }

        /// <summary>
        /// The merchants whose AMS balance with their running one is below zero
        /// </summary>
        public static List<MerchantBalance> GetMerchantNegativeBalance(SearchMerchantNegativeBalanceReq requestParameter)
        {
            // A merchant with neither row counts as 0 and is not listed.
            return DataAccess.Query<MerchantBalance>("SELECT m.\"MerchantId\"::text AS \"MerchantId\", m.\"MerchantName\", m.\"AcquirerId\", COALESCE(s.\"RunningDR\" - s.\"RunningCR\", 0) AS \"shadowBalance\", " +
                "COALESCE(a.\"Balance\", 0) AS \"amsBalance\", COUNT(*) OVER ()::int AS \"TotalCount\" FROM \"Merchant\" m LEFT JOIN \"ShadowBalance\" s ON s.\"MerchantRefId\" = m.\"MerchantRefId\" " +
                "LEFT JOIN \"AMSBalance\" a ON a.\"MerchantRefID\" = m.\"MerchantRefId\" WHERE COALESCE(a.\"Balance\", 0) + COALESCE(s.\"RunningDR\" - s.\"RunningCR\", 0) < 0 ORDER BY m.\"MerchantName\"");
        }

        /// <summary>
        /// A saved merchant has its running balance and its maximum balance (in piasters; an SVA account's or not)
        /// </summary>
        public static void UpdateShadowBalanceMerchantData(int merchantRefId, int isSVAAccount, decimal maximumBalance)
        {
            var merchant = MerchantDBHelper.GetMerchant(merchantRefId);
            // A row is inserted only when missing, so saving a merchant again keeps its running
            // amounts.
            if (DataAccess.QueryFirst<ShadowBalance>("SELECT * FROM \"ShadowBalance\" WHERE \"MerchantRefId\" = @merchantRefId", new { merchantRefId }) == null)
            {
                DataAccess.Insert(new ShadowBalance { MerchantRefId = merchantRefId, BankId = merchant?.BankId }, "Id");
            }
            // the AMS balance row is made by the AMS service's own job (UpdateMaxBalanceLimit), which runs beside this one
            DataAccess.Execute("UPDATE \"AMSBalance\" SET \"MaxBalanceLimit\" = @maximumBalance WHERE \"MerchantRefID\" = @merchantRefId", new { merchantRefId, maximumBalance });
        }
        public static List<ShadowBalance> UpdateShadowBalanceListByBatchId(long batchId)
        {
            // For each merchant with a transaction in the batch, CurrentBalance becomes the sum of
            // NetAmount of its AMS transactions that are neither settled nor suspect. Merchants
            // without a shadow row get none, and the updated rows are returned.
            return DataAccess.Query<ShadowBalance>("UPDATE \"ShadowBalance\" s SET \"CurrentBalance\" = (SELECT COALESCE(SUM(a.\"NetAmount\"), 0) FROM \"AMSTransactions\" a WHERE a.\"MerchantRefID\" = s.\"MerchantRefId\" AND NOT a.\"IsSettled\" AND NOT a.\"IsSuspect\") " +
                "WHERE s.\"MerchantRefId\" IN (SELECT a.\"MerchantRefID\" FROM \"ApprovalBatchDetail\" d JOIN \"AMSTransactions\" a ON a.\"AMSTransactionId\" = d.\"AMSTransactionId\" WHERE d.\"BatchId\" = @batchId) RETURNING s.*", new { batchId });
        }
        public static ShadowBalance GetShadowBalance(long merchantRefId)
        {
            // When the merchant has more than one row, the newest by Id is taken.
            return DataAccess.QueryFirst<ShadowBalance>("SELECT * FROM \"ShadowBalance\" WHERE \"MerchantRefId\" = @merchantRefId ORDER BY \"Id\" DESC LIMIT 1", new { merchantRefId });
        }

        public static void MigrateShadowBalance(int merchantRefId, int accType, decimal? balanceLimit, decimal? amsBalance, decimal? bookedBalance)
        {
            // the shadow balance set to the AMS balance that the audit found right
            DataAccess.Execute("UPDATE \"ShadowBalance\" SET \"CurrentBalance\" = @amsBalance, \"AccType\" = @accType, \"BalanceLimit\" = @balanceLimit, \"BookedBalance\" = @bookedBalance " +
                "WHERE \"MerchantRefId\" = @merchantRefId", new { merchantRefId, accType, balanceLimit, amsBalance, bookedBalance });
        }

    }
}
