/*
 * Returns the resulting transaction id as a string TxnId, null if unset.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TahweelMessages
{
    public class DepositRes : TransformResponseBase
    {
        public string TxnId { get; set; }
    }
}
