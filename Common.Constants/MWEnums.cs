namespace Common.Constants
{
    public class MWEnums
    {
        /// <summary>
        /// The channels a merchant's exceptional discount rate applies to
        /// </summary>
        public enum TransTypeEnum
        {
            POS = 1,
            QR = 2,
            Instant = 3,
            WIPG = 4,
        }
    }
}
