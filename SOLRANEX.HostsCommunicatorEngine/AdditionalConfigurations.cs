namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Settings a host needs for one message beyond the message itself
    /// </summary>
    public class AdditionalConfigurations
    {
        public bool IsWebRequest { get; set; }
    }
}
