/*
 * Closes the generic ValidateBulkMerchant over the bulk merchant request and response message
 * types.
 */
using Common.Message.MerchantMessages;

namespace SOLRANEX.MerchantManagement
{

    public class ValidateBulkMerchant : ValidateBulkMerchant<ValidateBulkMerchantReq, ValidateBulkMerchantRes> { }
}
