using Common.Message.MerchantMessages;

namespace Common.Message.BalanceManagement
{
    /// <summary>
    /// SearchMerchantBalance's request under the balance management service's name
    /// </summary>
    public class SearchBalanceManagementReq : SearchMerchantBalanceReq
    {
    }
}
