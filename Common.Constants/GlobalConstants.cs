namespace Common.Constants
{
    /// <summary>
    /// Constants shared by the parts (SearchSupportTicket imports its members statically)
    /// </summary>
    public static class GlobalConstants
    {
        public const char Semicolon = ';';
    }
}
