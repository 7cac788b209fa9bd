/*
 * Filters bulk masters by nullable BankId and Status, left null when unused, and by FileName text;
 * DisplayStart and DisplayLength default to zero.
 */
using Framework.Definitions.Transform;

namespace Common.Message.TerminalMessages
{
    public class SearchBulkTerminalMasterReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int? Status { get; set; }
        public string FileName { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
