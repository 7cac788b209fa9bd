/*
 * Limit check request built on CubeRequestBase. It holds the amount, fee and tip as decimals, a
 * merchant id and an optional terminal id, the limit type as an int, and a MethodIdEnum. It also
 * holds a reference, local date time text, a service code and a secure hash.
 */
using Common.Constants;
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.PWMSMessages
{
    public class CheckMerchantLimitReq : CubeRequestBase
    {
        public decimal AmountTrxn { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public decimal FeeAmount { get; set; }
        public decimal MerchantId { get; set; }
        public int MerchantLimitType { get; set; }
        public MethodIdEnum MethodId { get; set; }
        public string RefNumber { get; set; }
        /// <summary>
        /// Defaults to false when unset.
        /// </summary>
        public bool SameAmount { get; set; }
        public string SecureHash { get; set; }
        public string ServiceCode { get; set; }
        /// <summary>
        /// A nullable decimal, so a check can be made with no terminal.
        /// </summary>
        public decimal? TerminalId { get; set; }
        public decimal TipAmount { get; set; }
    }
}
