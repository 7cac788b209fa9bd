/*
 * Holds pipeline action names for merchant, terminal and user changes and for disputed
 * transactions, plus the audit action message key. Each constant's text equals its name.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class PipeLineActionsConstants
    {
        public const string AuditActionMessage = "AuditActionMessage";
        public const string DisputeTransaction = "DisputeTransaction";
        public const string MerchantCreate = "MerchantCreate";
        public const string MerchantDelete = "MerchantDelete";
        public const string MerchantUpdate = "MerchantUpdate";
        public const string TerminalCreate = "TerminalCreate";
        public const string TerminalDelete = "TerminalDelete";
        public const string TerminalUpdate = "TerminalUpdate";
        /// <summary>
        /// Users have more actions than merchants and terminals: besides create, update and delete,
        /// they also have reset password and status.
        /// </summary>
        public const string UserCreate = "UserCreate";
        public const string UserDelete = "UserDelete";
        public const string UserResetPassword = "UserResetPassword";
        public const string UserStatus = "UserStatus";
        public const string UserUpdate = "UserUpdate";
    }
}
