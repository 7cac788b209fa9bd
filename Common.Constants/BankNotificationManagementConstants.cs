/*
 * Names the events a bank notification can belong to as string constants. These cover payment
 * actions such as Sale, Capture, Refund and the Void variants, and user actions such as LoginUser,
 * ResetPassword and SendReceipt. Each value equals its identifier, so the stored text and the
 * constant name match.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class BankNotificationManagementConstants
    {
        public const string Capture = "Capture";
        public const string P2M = "P2M";
        public const string Refund = "Refund";
        public const string RefundP2M = "RefundP2M";
        public const string Sale = "Sale";
        public const string SupportTicket = "SupportTicket";
        public const string Void = "Void";
        public const string VoidAuth = "VoidAuth";
        public const string VoidRefund = "VoidRefund";
        public const string LoginUser = "LoginUser";
        public const string ResetPassword = "ResetPassword";
        public const string SendReceipt = "SendReceipt";
    }
}
