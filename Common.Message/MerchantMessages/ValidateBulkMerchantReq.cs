/*
 * Bulk merchant validation request carrying a file name and path, a bank, the merchants as one
 * string, and a MerchantCount that nothing here checks against that string.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class ValidateBulkMerchantReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int MerchantCount { get; set; }
        public string Merchants { get; set; }
    }
}
