using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The request merchant's balance (smallest unit of its bank's currency): its settled AMS balance, its running credits and
    /// debits that are not settled yet (its shadow balance), and what it has with them
    /// </summary>
    public class BalanceInquiryService : PayLinkOperationBase<BalanceInqReq, BalanceInqRes>
    {
        protected override void ExecuteInternal(BalanceInqReq requestParameter, BalanceInqRes responseParameter)
        {
            var settled = AMSBalanceDBHelper.GetMerchantAMSBalance(requestMerchant.MerchantRefId);
            var running = ShadowBalanceDBHelper.GetShadowBalance(requestMerchant.MerchantRefId);
            responseParameter.Balance = settled?.Balance ?? 0;
            responseParameter.RunningCredit = (long)(running?.RunningCR ?? 0);
            responseParameter.RunningDebit = (long)(running?.RunningDR ?? 0);
            responseParameter.AvailableBalance = responseParameter.Balance + responseParameter.RunningCredit - responseParameter.RunningDebit;
            responseParameter.Currency = SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.Value)?.ParamValue;
            responseParameter.Success = true;
        }
    }
}
