/*
 * Extends AdditionalConfigurations with one settable delivery transaction type value.
 */
using Common.Constants;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class YellowBirdDeliveryConfigurations : AdditionalConfigurations
    {
        
        public YellowBirdDeliveryTransactionType TransactionType{ get; set; }
    }
   
}
