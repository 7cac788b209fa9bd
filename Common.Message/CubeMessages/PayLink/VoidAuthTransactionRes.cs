/*
 * Answers a VoidAuthTransactionReq with the pay-link result, the ExternalTxnId and the
 * SystemReference of the voided transaction.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The voided transaction
    /// </summary>
    public class VoidAuthTransactionRes : PayLinkResponseBase
    {
        public string ExternalTxnId { get; set; }
        public long SystemReference { get; set; }
    }
}
