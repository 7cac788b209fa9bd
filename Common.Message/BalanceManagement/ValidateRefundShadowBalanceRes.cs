/*
 * Refund check result: a Success flag, ErrorMessage, int TransactionStatus, and Exception held as
 * a string rather than an object.
 */
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.BalanceManagement
{
    public class ValidateRefundShadowBalanceRes : ResponseBase
    {
        public string ErrorMessage { get; set; }
        public string Exception { get; set; }
        public bool Success { get; set; }
        public int TransactionStatus { get; set; }
    }
}
