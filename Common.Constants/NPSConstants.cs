/*
 * Holds the NPS host id and the names of NPS message fields; each string constant's text equals
 * its own name. The names cover header and trailer indicators, clearing counts and file ids, and
 * per-transaction fields such as PAN, amounts, dates, codes and reference numbers.
 */
namespace Common.Constants
{
    public class NPSConstants
    {
        /// <summary>
        /// The host id of the NPS host in the hosts table
        /// </summary>
        public const int NPSHostId = 6;
        /// <summary>
        /// UcafMessage comes before the alphabetical run that follows, and like the rest its text
        /// is its name.
        /// </summary>
        public const string UcafMessage = "UcafMessage";
        public const string AcquiringInstitutionIdentificationCode = "AcquiringInstitutionIdentificationCode";
        public const string AUTHNINDFLG = "AUTHNINDFLG";
        public const string AuthorizationIdentificationResponse = "AuthorizationIdentificationResponse";
        public const string AVV = "AVV";
        public const string BankCode = "BankCode";
        public const string CaptureDate = "CaptureDate";
        public const string CardAcceptorIdentification = "CardAcceptorIdentification";
        public const string CardAcceptorLocation = "CardAcceptorLocation";
        /// <summary>
        /// The text keeps this exact casing, so a case-sensitive match for
        /// ClearingTransactionIndicator will not find it. The same holds for iCLRFileID,
        /// SystemTraceauditNumber and Transactionspecific, whose text also matches their names
        /// capital for capital.
        /// </summary>
        public const string Clearingtransactionindicator = "Clearingtransactionindicator";
        public const string CreationDate = "CreationDate";
        public const string ForwardingInstitutionIdentificationCode = "ForwardingInstitutionIdentificationCode";
        public const string HeaderIndicator = "HeaderIndicator";
        public const string iCLRFileID = "iCLRFileID";
        public const string MerchantType = "MerchantType";
        public const string MessageType = "MessageType";
        public const string NumberOfClearingTransactions = "NumberOfClearingTransactions";
        public const string OfflineTransactionIndicator = "OfflineTransactionIndicator";
        public const string Pan = "Pan";
        public const string PointServiceConditionCode = "PointServiceConditionCode";
        public const string POSEntryMode = "POSEntryMode";
        public const string ProcessingCode = "ProcessingCode";
        public const string RetrievalReferenceNumber = "RetrievalReferenceNumber";
        public const string SystemTraceauditNumber = "SystemTraceauditNumber";
        public const string TerminalID = "TerminalID";
        public const string TrailerIndicator = "TrailerIndicator";
        public const string TransactionAmount = "TransactionAmount";
        public const string TransactionCurrencyCode = "TransactionCurrencyCode";
        public const string TransactionLocalDate = "TransactionLocalDate";
        public const string TransactionLocalTime = "TransactionLocalTime";
        public const string Transactionspecific = "Transactionspecific";
        public const string TransmissionDateTime = "TransmissionDateTime";
        public const string UniqueClearingReferenceNumber = "UniqueClearingReferenceNumber";
        /// <summary>
        /// Its text equals its name, capitals included, so lookups must use this exact spelling.
        /// </summary>
        public const string UniqueReferenceNumberCOnlinetransactionsonly = "UniqueReferenceNumberCOnlinetransactionsonly";
    }
}
