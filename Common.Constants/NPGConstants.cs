namespace Common.Constants
{
    public class NPGConstants
    {
        /// <summary>
        /// The host id of the NPG host in the hosts table (the factory's NPG message type)
        /// </summary>
        public const int NPGHostId = 9;
    }
}
