/*
 * Extends AdditionalConfigurations with a single settable notification type value.
 */
using Common.Constants;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class MOMOPayNotificationConfigurations : AdditionalConfigurations
    {
        
        public MOMOPayNotificationConstants.MOMOPayNotificationType NotificationType { get; set; }
    }
   
}
