/*
 * Request with a non-nullable MerchantRefId int and an optional MerchantBranchId and TerminalType.
 * Only those two nullable members can be left null.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class FetchAssignedMerchantTerminalReq : YallaBillRequestBase
    {
        public long? MerchantBranchId { get; set; }
        public int MerchantRefId { get; set; }
        public int? TerminalType { get; set; }
    }
}
