using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class UserProfile
    {
        public long? BankId { get; set; }
        public string CurrentSessionId { get; set; }
        public DateTime? LastActivityDate { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
    }
}
