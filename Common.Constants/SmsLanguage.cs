namespace Common.Constants
{
    /// <summary>
    /// SMS language enum; Arabic is its only member, valued 0.
    /// </summary>
    public enum SmsLanguage
    {
        Arabic,
    }
}
