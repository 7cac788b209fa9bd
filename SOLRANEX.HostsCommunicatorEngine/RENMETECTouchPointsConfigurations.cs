/*
 * Extends AdditionalConfigurations with a touch-point transaction type plus a sub-merchant id and
 * name, all plain settable properties without validation.
 */
using Common.Constants;
using System;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class RENMETECTouchPointsConfigurations : AdditionalConfigurations
    {
        
        public RENMETECTouchPointConstants.TrasnactionType RENMETECTouchPointsTransactionType{ get; set; }
        public String SubMerchantId { get;  set; }
        public String SubMerchantName { get;  set; }
    }
   
}
