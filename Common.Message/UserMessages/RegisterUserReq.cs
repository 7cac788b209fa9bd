/*
 * Request with a new user's name, password, role, email, full name, phone and NotificationMethod,
 * plus MerchantRefId and an optional BankId and TerminalNodeId. RegisterUserExternalReq derives
 * from this type, so any member added here also appears there.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.UserMessages
{
    public class RegisterUserReq : TransformRequestBase
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserRole { get; set; }
        public long? BankId { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public int NotificationMethod { get; set; }
        public string Phone { get; set; }
        public long? TerminalNodeId { get; set; }
        public int MerchantRefId { get; set; }
    }
}
