/*
 * A request base that carries who is calling (user, bank, session, IP), the audit and parent
 * pipeline ids, and three export flags; every id is nullable, so an unset one stays null.
 */
namespace Framework.Definitions.Transform
{
    public class TransformRequestBase : RequestBase
    {
        public int? CurrentUserId { get; set; }
        public string SessionId { get; set; }
        public long? CurrentUserBankId { get; set; }
        public string AuditLogSessionId { get; set; }
        public int? AuditId { get; set; }
        public bool IsForExport { get; set; }
        public bool IsForPDFExport { get; set; }
        public bool IsForZIPExport { get; set; }
        public long? PipelineParentId { get; set; }
        public string RequestIp { get; set; }
    }
}
