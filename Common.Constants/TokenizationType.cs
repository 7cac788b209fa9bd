namespace Common.Constants
{
    /// <summary>
    /// Empty enum; its default value 0 has no member name.
    /// </summary>
    public enum TokenizationType
    {
    }
}
