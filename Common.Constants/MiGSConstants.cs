/*
 * Collects MiGS values: an XML template for an SMS submission, short field keys such as AMT and
 * MID, and the success action code. It also holds the message type and the processing codes for
 * sale capture, refund and void.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class MiGSConstants
    {
        /// <summary>
        /// Its six placeholders take, in order: account id, password, secure hash, sender name,
        /// receiver MSISDN and SMS text.
        /// </summary>
        public const string MessaageTemplate = "<SubmitSMSRequest><AccountId>{0}</AccountId><Password>{1}</Password><SecureHash>{2}</SecureHash><SMSList><SenderName>{3}</SenderName><ReceiverMSISDN>{4}</ReceiverMSISDN><SMSText>{5}</SMSText></SMSList></SubmitSMSRequest>";
        public const string MiGSURLFormat = "MiGSURLFormat";
        public const string SuccessActionCode = "00";
        public const string AMT = "AMT";
        public const string BN = "BN";
        public const string CRD = "CRD";
        public const string CUR = "CUR";
        public const string DT = "DT";
        public const string MerchantNotAllowedFor3DS = "MerchantNotAllowedFor3DS";
        public const string MID = "MID";
        public const string MN = "MN";
        public const string MTID = "0200";
        public const string refundPC = "200000";
        public const string RL = "RL";
        public const string RN = "RN";
        public const string saleCapture = "200200";
        /// <summary>
        /// voidPC and VoidsaleAuth hold the same code, so either name gives "020000".
        /// </summary>
        public const string voidPC = "020000";
        public const string VoidsaleAuth = "020000";
        public const string MeezaCapture = "MeezaCapture";
        public const string MeezaTID = "MeezaTID";
    }
}
