/*
 * Response holding two independent lists, Merchant entities and Transaction entities, with no link
 * kept between them here.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class GeoSearchTransactionRes : TransformResponseBase
    {
        public List<Merchant> MerchantList { get; set; }
        public List<Transaction> TransactionlList { get; set; }
    }
}
