using Common.Message.BalanceManagement;
using SOLRANEX.MerchantManagement;

namespace BalanceManagementModule
{
    /// <summary>
    /// The merchant's balances as the shadow balance and AMS parts keep them: SearchMerchantBalance under the name the
    /// balance management service runs
    /// </summary>
    public class SearchBalanceManagement : SearchMerchantBalance<SearchBalanceManagementReq, SearchBalanceManagementRes>
    {
    }
}
