using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class BusinessExceptionConstants
    {
        public const string ErrorSendingPassword = "The password could not be sent.";
        public const string PasswordAlreadyUsedBefore = "The password was used before.";
        public const string PasswordNotMatched = "The passwords differ.";
        public const string SetUserNameAndPassword = "Enter the user name and password.";
        public const string UserHasNoEmail = "The user has no e-mail address.";
        public const string DeleteTerminalAtTahweelError = "DeleteTerminalAtTahweelError";
    }
}
