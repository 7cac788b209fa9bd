/*
 * Bulk R2P validation request for one merchant: a file name and path, the R2P entries as one
 * string, and an R2PCount that nothing here checks.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class ValidateBulkR2PReq : TransformRequestBase
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int MerchantRefId { get; set; }
        public string R2P { get; set; }
        public int R2PCount { get; set; }
    }
}
