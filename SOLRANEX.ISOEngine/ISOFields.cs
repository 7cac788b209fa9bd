namespace SOLRANEX.ISOEngine
{
    /// <summary>
    /// ISO 8583 fields by their numbers
    /// </summary>
    public enum ISOFields
    {
        TransmissionDateTime = 7,
        SystemsTraceAuditNumber = 11,
        TraceNumber = 37,
        ResponseCode = 39,
        NetworkManagementCode = 70,
        F7 = TransmissionDateTime,
        F37 = TraceNumber,
        F39 = ResponseCode,
        RetrievalReferenceNumber,
    }
}
