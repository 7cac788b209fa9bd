/*
 * Response returning FeesViewModel rows together with a DecimalFraction int that defaults to 0.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchFeesRes : TransformResponseBase
    {
        public int DecimalFraction { get; set; }
        public List<FeesViewModel> ListFees { get; set; }
    }
}
