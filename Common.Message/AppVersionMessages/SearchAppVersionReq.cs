/*
 * Search filters and paging for app versions: BankId and TerminalTypeId can stay null, while
 * DisplayStart and DisplayLength default to 0 when not set.
 */
using Framework.Definitions.Transform;

namespace Common.Message.AppVersionMessages
{
    public class SearchAppVersionReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public string VersionNo { get; set; }
        public int? TerminalTypeId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
