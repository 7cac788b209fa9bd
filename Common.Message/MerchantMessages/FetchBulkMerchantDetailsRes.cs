/*
 * Response message returning a list of BulkMerchantDetails records with the inherited response
 * fields.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class FetchBulkMerchantDetailsRes : TransformResponseBase
    {
        public List<BulkMerchantDetails> BulkMerchantDetails { get; set; }
    }
}
