/*
 * Request pairing a decimal MerchantId with a list of MerchantDocuments, the same element type
 * that FetchMerchantRes returns.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class SaveMerchantDocumentReq : YallaBillRequestBase
    {
        public List<MerchantDocuments> Documents { get; set; }
        public decimal MerchantId { get; set; }
    }
}
