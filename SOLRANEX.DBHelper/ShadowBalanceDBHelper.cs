using Common.Message.Framework.core;
using Common.Constants;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ShadowBalanceDBHelper
    {
        /// <summary>
        /// Runs a shadow-balance request on the merchant's running amounts (in piasters). The merchant's balance is its AMS
        /// balance with the running debits (payments to it) added and the running credits (refunds) taken off. Update and
        /// check refuse a transaction past the merchant's transaction limit, a payment that takes the balance past its
        /// maximum (unless ExcludeBalanceLimit) and a refund past the balance; update then holds the amount as running.
        /// Fail and complete take a held amount off the running ones (complete: the AMS balance holds it now).
        /// </summary>
        public static UpdateShadowBalance UpdateShadowBalance(ShadowBalanceReq requestParameter)
        {
            var shadow = DataAccess.QueryFirst<ShadowBalance>("SELECT * FROM \"ShadowBalance\" WHERE \"MerchantRefId\" = @MerchantRefId", requestParameter)
                ?? new ShadowBalance { MerchantRefId = requestParameter.MerchantRefId, BankId = requestParameter.BankId };
            var ams = AMSBalanceDBHelper.GetMerchantAMSBalance(requestParameter.MerchantRefId);
            var isDebit = requestParameter.TrxnAction == (int)TxnAction.Debit;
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
            if (method == MethodIdForUpdateShadowBalance.UpdateShadowBalance || method == MethodIdForUpdateShadowBalance.CheckBalanceLimit)
            {
                var merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId);
                var maxTransaction = merchant?.TransactionLimitId == null ? null : TransactionLimitDBHelper.GetTransactionLimit(merchant.TransactionLimitId.Value);
                if (maxTransaction.HasValue && requestParameter.TrxnAmount > maxTransaction.Value * (decimal)Math.Pow(10, requestParameter.DecimalPlace))
                {
                    result.TransactionLimitStatus = (int)TransactionLimitStatus.MaxTransaction;
                }
                else if (isDebit && !requestParameter.ExcludeBalanceLimit && ams?.MaxBalanceLimit > 0 && balance + requestParameter.TrxnAmount > ams.MaxBalanceLimit)
                {
                    result.TransactionLimitStatus = (int)TransactionLimitStatus.MaxBalanceLimit;
                }
                else if (!isDebit && requestParameter.TrxnAmount > balance)
                {
                    result.TransactionLimitStatus = (int)enuTransactionLimitStatus.MerchantHasNoEnoughBalance;
                }
                result.TrxnStatus = result.TransactionLimitStatus == 0;
            }
            var sign = method == MethodIdForUpdateShadowBalance.UpdateShadowBalance ? 1 : method == MethodIdForUpdateShadowBalance.CheckBalanceLimit ? 0 : -1;
            if (result.TrxnStatus && sign != 0)
            {
                if (isDebit)
                {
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
            result.CurrentBalance = (ams?.Balance ?? 0) + shadow.RunningDR - shadow.RunningCR;
            return result;
        }
        /// <summary>
        /// Whether a merchant (of the bank, where one is given) has transactions running: amounts not settled yet
        /// </summary>
        public static bool CheckRunningTrxn(long? bankId = null)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"ShadowBalance\" WHERE (\"RunningCR\" <> 0 OR \"RunningDR\" <> 0) " +
                "AND (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint))", new { bankId });
        }

    }
}
