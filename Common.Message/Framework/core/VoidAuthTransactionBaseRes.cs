/*
 * Response that returns the external transaction id of the void.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.Framework.core
{
    public class VoidAuthTransactionBaseRes : ResponseBase
    {
        public string ExternalTxnId { get; set; }
    }
}
