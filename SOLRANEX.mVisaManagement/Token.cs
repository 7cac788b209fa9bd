namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// One BASE24 token of a message's field 63: its two-character id and its data
    /// </summary>
    public class Token
    {
        public string Id { get; set; }
        public string Data { get; set; }
    }
}
