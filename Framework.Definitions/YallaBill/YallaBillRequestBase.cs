namespace Framework.Definitions.YallaBill
{
    /// <summary>
    /// The base of YallaBill's requests: the signed-in user and session, as a transform request carries them
    /// </summary>
    public class YallaBillRequestBase : RequestBase
    {
        public int? CurrentUserId { get; set; }
        public string SessionId { get; set; }
        public string AuditLogSessionId { get; set; }
        public long? PipelineParentId { get; set; }
        public string RequestIp { get; set; }
    }
}
