using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.DasboardMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace DashboardModule
{
    public class FetchAccountSummary : FetchAccountSummary<FetchAccountSummaryReq, FetchAccountSummaryRes>
    {
    }

    /// <summary>
    /// The merchant's balances as SearchMerchantBalance reads them (its AMS balance and its running shadow balance, kept in the smallest
    /// unit) and their sum, in the major unit of its bank's default currency, as FetchMerchantBalance reads the currency
    /// </summary>
    public class FetchAccountSummary<T, R> : TransformOperationBase<T, R>
        where T : FetchAccountSummaryReq, new()
        where R : FetchAccountSummaryRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId);
            if (merchant == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantRefId);
            }
            var balance = ShadowBalanceDBHelper.GetMerchantBalance(requestParameter.MerchantRefId).First();
            int currencyId;
            int.TryParse(SysConfigurationManager.GetDefaultCurrency(merchant.BankId.GetValueOrDefault())?.ParamValue, out currencyId);
            var decimalFraction = CurrencyManagement.GetDecimalFraction(currencyId > 0 ? currencyId : (int?)null);

            responseParameter.CurrencyId = currencyId;
            responseParameter.Balance = AmountConverter.ConvertFromPiaster(balance.amsBalance, decimalFraction);
            responseParameter.RunningBalance = AmountConverter.ConvertFromPiaster(balance.shadowBalance, decimalFraction);
            responseParameter.AvailableBalance = responseParameter.Balance + responseParameter.RunningBalance;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
