using System;
using System.Linq;
using Common.Message.CubeMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.CubeManagement
{
    public class CheckFees : CheckFees<CheckFeesReq, CheckFeesRes>
    {
    }

    /// <summary>
    /// The fee of an amount (in the currency's smallest unit) at the merchant's bank: the bank's own fee of the type
    /// (FetchFees' rows), else its system fee; a flat fee (in the bank's default currency) and a percentage of the
    /// amount held within its minimum and maximum. No fee is 0
    /// </summary>
    public class CheckFees<T, R> : CubeTerminalOperationBase<T, R>
        where T : CheckFeesReq, new()
        where R : CheckFeesRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            long bankId = RequestMerchant.BankId.GetValueOrDefault();
            var fee = FeesDBHelper.GetFeesByBankId(bankId, requestParameter.FeeTypeId, false).FirstOrDefault()
                      ?? FeesDBHelper.GetFeesByBankId(bankId, requestParameter.FeeTypeId, true).FirstOrDefault();
            int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(bankId)?.ParamValue));
            decimal amount = AmountConverter.ConvertFromPiaster(requestParameter.AmountTrxn, decimalFraction);
            decimal feeValue = 0;
            if (fee != null)
            {
                decimal percentage = amount * fee.Percentage.GetValueOrDefault() / 100;
                if (fee.PercentMin.HasValue && percentage < fee.PercentMin.Value)
                    percentage = fee.PercentMin.Value;
                if (fee.PercentMax.HasValue && fee.PercentMax.Value > 0 && percentage > fee.PercentMax.Value)
                    percentage = fee.PercentMax.Value;
                feeValue = fee.FlatFee + (fee.Percentage.GetValueOrDefault() > 0 ? percentage : 0);
            }
            responseParameter.FeeAmount = AmountConverter.ConvertToPiaster(feeValue, decimalFraction);
            responseParameter.TotalAmount = requestParameter.AmountTrxn + responseParameter.FeeAmount;
        }
    }
}
