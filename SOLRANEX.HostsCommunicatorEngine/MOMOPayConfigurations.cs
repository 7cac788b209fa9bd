/*
 * Carries extra MoMo Pay settings as an AdditionalConfigurations subtype: transaction type,
 * request and party identifiers, merchant references and token, base URL and API user credentials.
 * All are plain settable properties with no checks.
 */
using Common.Constants;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class MOMOPayConfigurations : AdditionalConfigurations
    {
        
        public MOMOPayConstants.MOMOPayTransactionType TransactionType { get; set; }
        public string RequestReferenceId { get; set; }
        public MOMOPayConstants.PartyIdTypeEnum partyIdType { get; set; }
        public string PartyId { get; set; }
        public string MerchantRefId { get; set; }
        public string MerchantLoginValue { get; set; }
        public string BcAuthRefId { get; set; }
        public string MerchantToken { get; set; }
        public string BaseURL { get; set; }
        public string MomoPayApiUser { get; set; }
        public string MomoPayApiPassword { get; set; }
    }
   
}
