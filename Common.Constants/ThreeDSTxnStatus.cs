namespace Common.Constants
{
    /// <summary>
    /// A 3-D Secure transaction's status at the 3-D Secure server: opened, its payer authenticated or not, its payment made
    /// </summary>
    public enum ThreeDSTxnStatus
    {
        InProgress,
        Authenticated,
        Failed,
        Completed,
    }
}
