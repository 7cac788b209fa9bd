/*
 * Request for settlement logs that does not derive from TransformRequestBase; its dates are
 * strings, and SecureHash is carried as a plain string beside the other fields.
 */
using Common.Constants;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchSettlementLogsReq
    {
        public int ChannelId { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public FetchSettlementFileType FileType { get; set; }
        public string Scheme { get; set; }
        public string SecureHash { get; set; }
    }
}
