/*
 * Wallet transaction request built on CubeRequestBase. It holds sender and receiver ids, names and
 * mobile numbers, card acceptor ids, amounts, references and an order id. It also holds a service
 * code, a scheme name, refund fields and a secure hash.
 */
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.PWMSMessages
{
    public class WalletTrxnReq : CubeRequestBase
    {
        public string AdditionalDataField { get; set; }
        /// <summary>
        /// AmountTrxn, FeeAmount and TipAmount are ints here, while CheckMerchantLimitReq carries
        /// the same amounts as decimals. Moving values between the two therefore needs a
        /// conversion.
        /// </summary>
        public int AmountTrxn { get; set; }
        public decimal CardAcceptorIDcode { get; set; }
        public decimal CardAcceptorTerminalID { get; set; }
        public string CashTxnTerminalId { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public int FeeAmount { get; set; }
        /// <summary>
        /// Defaults to false when unset.
        /// </summary>
        public bool IsLogForBusinessExp { get; set; }
        public string OrderId { get; set; }
        public string OriginalTahweelTransactionId { get; set; }
        public string PayerAccount { get; set; }
        public int PWMSTxnId { get; set; }
        public string ReceiverMobileNumber { get; set; }
        public string ReceiverName { get; set; }
        public string ReferenceNumber { get; set; }
        public string RefundReason { get; set; }
        /// <summary>
        /// RefundSource and RefundUserCreatorId are nullable, so either can be absent, and
        /// RefundReason is a string that also defaults to null.
        /// </summary>
        public int? RefundSource { get; set; }
        public int? RefundUserCreatorId { get; set; }
        public string SecureHash { get; set; }
        public decimal SenderIDcode { get; set; }
        public string SenderMobileNumber { get; set; }
        public string SenderName { get; set; }
        public decimal SenderTerminalID { get; set; }
        public string ServiceCode { get; set; }
        public string TahweelSchemeName { get; set; }
        public int TipAmount { get; set; }
    }
}
