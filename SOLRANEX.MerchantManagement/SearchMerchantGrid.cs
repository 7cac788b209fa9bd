/*
 * Binds the merchant grid search to its request and response types.
 */
using Common.Message.MerchantMessages;

namespace SOLRANEX.MerchantManagement
{
    public class SearchMerchantGrid : SearchMerchantGrid<SearchMerchantReq, SearchMerchantGridRes>
    {

    }
}
