/*
 * Response whose Data is a list of untyped object arrays, so the shape and types of each array are
 * not described here.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class GetTopMerchantRes : TransformResponseBase
    {
        public List<object[]> Data { get; set; }
    }
}
