/*
 * Shadow balance check result with error text, update flag, limit status and an Exception object.
 */
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.BalanceManagement
{
    public class ValidateShadowBalanceRes : ResponseBase
    {
        public string ErrorMessage { get; set; }
        public bool IsShadowUpdated { get; set; }
        /// <summary>
        /// Declared new, so it hides any inherited Success: a reference typed as ResponseBase reads
        /// the base member, not this one.
        /// </summary>
        public new bool Success { get; set; }
        public int TransactionLimitStatus { get; set; }
        public Exception Exception { get; set; }
    }
}
