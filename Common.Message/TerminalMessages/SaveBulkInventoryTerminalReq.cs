/*
 * Uploads bulk inventory terminals for BankId, with the whole file passed as one string in
 * FileContent.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SaveBulkInventoryTerminalReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public string FileContent { get; set; }
    }
}
