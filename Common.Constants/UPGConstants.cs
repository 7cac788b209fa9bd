namespace Common.Constants
{
    public class UPGConstants
    {
        /// <summary>
        /// The host id (Host.HostId) of the UPG host that composes the pay-link QR codes
        /// </summary>
        public const int UPGHost = 100;
    }
}
