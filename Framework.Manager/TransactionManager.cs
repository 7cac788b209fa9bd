using System;
using System.Linq;
using Common.Constants;

namespace Framework.Manager
{
    public static class TransactionManager
    {
        /// <summary>
        /// What a transaction settles to the merchant: the amount and tip less the fee, the acquirer fees and the MDR;
        /// a refund settles the same the other way
        /// </summary>
        public static decimal? CalcNetSettlement(int txnTypeId, decimal amount, decimal? tipAmount, decimal? feeAmount, decimal? acquirerFees, decimal? mdrValue, long bankId)
        {
            var net = amount + tipAmount.GetValueOrDefault() - feeAmount.GetValueOrDefault()
                - Math.Abs(acquirerFees.GetValueOrDefault()) - Math.Abs(mdrValue.GetValueOrDefault());
            var txnType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(t => t.TransactionTypeId == txnTypeId);
            return txnType != null && txnType.IsRefund ? -net : net;
        }

        /// <summary>
        /// The acquirer's fees on an amount: the bank's configured percentage of it, in the same unit
        /// </summary>
        public static decimal? GetAcquirerFees(decimal trxnAmount, long bankId, int transactionType, int decimalFraction)
        {
            decimal percentage;
            if (!decimal.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.AcquirerFeesPercentage, bankId), out percentage))
            {
                return 0;
            }
            return Math.Round(trxnAmount * percentage / 100, MidpointRounding.AwayFromZero);
        }
    }
}
