using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.CyberSource
{
    /// <summary>
    /// The CyberSource services a transaction went through, each with its reason code
    /// </summary>
    public class ApplicationInformation
    {
        public string reasonCode { get; set; }
        public List<ApplicationInformationApplication> applications { get; set; }
    }
}
