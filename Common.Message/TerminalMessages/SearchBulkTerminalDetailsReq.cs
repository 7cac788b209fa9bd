/*
 * Lists the detail rows of bulk master BulkTerminalMasterId, with DisplayStart and DisplayLength
 * defaulting to zero.
 */
using Framework.Definitions.Transform;

namespace Common.Message.TerminalMessages
{
    public class SearchBulkTerminalDetailsReq : TransformRequestBase
    {
        public long BulkTerminalMasterId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
