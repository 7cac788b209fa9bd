/*
 * Requests a deposit of a nullable decimal Amount between two mobile numbers, kept as strings so
 * leading zeros and plus signs survive.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TahweelMessages
{
    public class DepositReq : TransformRequestBase
    {
        public decimal? Amount { get; set; }
        public string ReceiverMobileNumber { get; set; }
        public string SenderMobileNumber { get; set; }
    }
}
