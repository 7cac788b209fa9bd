namespace Common.Constants
{
    public static class BenefitConstants
    {
        /// <summary>
        /// The id (HostID) of the Benefit host; no source at hand gives its number, so it is set apart from the
        /// other fixed host ids (NPS 6, NPG 9, UPG 100)
        /// </summary>
        public const int BenefitHostId = 101;
    }
}
