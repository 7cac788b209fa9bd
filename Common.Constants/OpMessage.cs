namespace Common.Constants
{
    /// <summary>
    /// Names of the extension menus that allow an operation
    /// </summary>
    public class OpMessage
    {
        public const string ApplyBulkRefund = "ApplyBulkRefund";
    }
}
