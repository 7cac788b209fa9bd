using Common.Message.MerchantMessages;

namespace Common.Message.BalanceManagement
{
    /// <summary>
    /// SearchMerchantBalance's response under the balance management service's name
    /// </summary>
    public class SearchBalanceManagementRes : SearchMerchantBalanceRes
    {
    }
}
