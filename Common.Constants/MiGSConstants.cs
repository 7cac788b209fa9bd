using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class MiGSConstants
    {
        public const string MessaageTemplate = "<SubmitSMSRequest><AccountId>{0}</AccountId><Password>{1}</Password><SecureHash>{2}</SecureHash><SMSList><SenderName>{3}</SenderName><ReceiverMSISDN>{4}</ReceiverMSISDN><SMSText>{5}</SMSText></SMSList></SubmitSMSRequest>";
        public const string MiGSURLFormat = "MiGSURLFormat";
        public const string SuccessActionCode = "SuccessActionCode";
    }
}
