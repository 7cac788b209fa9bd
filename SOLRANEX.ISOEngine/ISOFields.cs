/*
 * Names ISO 8583 data elements by their field numbers. The last four members are aliases that
 * share a number with an earlier member.
 */
namespace SOLRANEX.ISOEngine
{
    /// <summary>
    /// ISO 8583 fields by their numbers
    /// </summary>
    public enum ISOFields
    {
        PAN = 2,
        ProcessingCode = 3,
        Amount = 4,
        TransmissionDateTime = 7,
        SystemsTraceAuditNumber = 11,
        LocalTime = 12,
        LocalDate = 13,
        ExpirationDate = 14,
        MerchantType = 18,
        POSEntryMode = 22,
        POSConditionCode = 25,
        AcquiringInstitutionId = 32,
        Track2Data = 35,
        TraceNumber = 37,
        AuthorizationCode = 38,
        ResponseCode = 39,
        TerminalId = 41,
        MerchantId = 42,
        MerchantNameLocation = 43,
        CurrencyCode = 49,
        PinBlock = 52,
        ICCData = 55,
        PrivateData60 = 60,
        PrivateData62 = 62,
        PrivateData63 = 63,
        NetworkManagementCode = 70,
        /// <summary>
        /// F7, F37 and F39 carry the values 7, 37 and 39 under short names, so they compare equal
        /// to TransmissionDateTime, TraceNumber and ResponseCode.
        /// </summary>
        F7 = TransmissionDateTime,
        F37 = TraceNumber,
        F39 = ResponseCode,
        /// <summary>
        /// This has the same value, 37, as TraceNumber and F37, so ToString on any of the three may
        /// give any of their names.
        /// </summary>
        RetrievalReferenceNumber = TraceNumber,
    }
}
