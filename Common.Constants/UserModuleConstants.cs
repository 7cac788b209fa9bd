using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class UserModuleConstants
    {
        public const string AnotherSessionLogin = "The user signed in from another session.";
        public const string SessionTerminated = "The session has ended; sign in again.";
        public const string UserNotAuthorizes = "The user is not authorized.";
    }
}
