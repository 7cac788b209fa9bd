/*
 * Extends AdditionalConfigurations with a Samsung transaction type and a service id, both plain
 * settable properties.
 */
using Common.Constants;
using System;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class SamsungConfigurations : AdditionalConfigurations
    {
        
        public SamsungConstants.TrasnactionType SamsungTransactionType{ get; set; }
        public String SamsungServiceId { get;  set; }
    }
   
}
