using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SaveMerchantReq : TransformRequestBase
    {
        public string LogoPath { get; set; }
        public Merchant Merchant { get; set; }
        public List<MerchantDocument> MerchantDocuments { get; set; }
    }
}
