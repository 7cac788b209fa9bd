using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.Message.IntegrationMessages.EPG
{
    /// <summary>
    /// A request to the EPG (Etisalat payment gateway, REST): one JSON object named after its operation
    /// (Registration, Finalization, Authorization, Reversal, Refund, Reporting) holding its properties
    /// </summary>
    public class EPGReq : ExternalRequestBase
    {
        public string Operation { get; set; }
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

        public override string ToString()
        {
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { Operation, Properties } });
        }
    }

    /// <summary>
    /// The EPG's answer to an operation (the JSON in EPGRes.Response)
    /// </summary>
    public class EPGTransactionRes
    {
        public EPGTransaction Transaction { get; set; }

        public class EPGTransaction
        {
            public string ResponseCode { get; set; }
            public string ResponseClass { get; set; }
            public string ResponseDescription { get; set; }
            public string ApprovalCode { get; set; }
            public string TransactionID { get; set; }
            public string UniqueID { get; set; }
            public string OrderID { get; set; }
        }
    }
}
