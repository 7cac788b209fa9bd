/*
 * Holds a user's count of login attempts and the date of the last one.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class LoginTrial
    {
        public DateTime LastLoginDate { get; set; }
        public int TrialCount { get; set; }
        public int UserId { get; set; }
    }
}
