namespace Common.Message.IntegrationMessages.CyberSource
{
    /// <summary>
    /// One CyberSource service (e.g. ics_auth) a transaction went through
    /// </summary>
    public class ApplicationInformationApplication
    {
        public string name { get; set; }
        public string reasonCode { get; set; }
    }
}
