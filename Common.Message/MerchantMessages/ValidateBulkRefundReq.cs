/*
 * Bulk refund validation request carrying a file name and path, a bank, the refund entries as one
 * string, their Count, and the caller's extension menu names.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class ValidateBulkRefundReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public int Count { get; set; }
        public string[] CurrentUserExtensionMenus { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Refund { get; set; }
    }
}
