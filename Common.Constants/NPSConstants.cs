namespace Common.Constants
{
    public class NPSConstants
    {
        /// <summary>
        /// The host id of the NPS host in the hosts table
        /// </summary>
        public const int NPSHostId = 6;
        public const string UcafMessage = "UcafMessage";
    }
}
