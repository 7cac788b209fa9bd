namespace Common.Constants
{
    public static class EPGConstants
    {
        /// <summary>
        /// The EPG operation a request asks for
        /// </summary>
        public enum TrasnactionType
        {
            Enrollment,
            Inquiry,
            Refund,
            Sale,
            Payment,
            Void,
        }
    }
}
