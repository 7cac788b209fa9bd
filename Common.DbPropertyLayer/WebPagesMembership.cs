/*
 * Holds a user's membership record: password, password verification token, and optional dates for
 * creation and the last password change.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class WebPagesMembership
    {
        public long Id { get; set; }
        public string PasswordVerificationToken { get; set; }
        public DateTime? PasswordChangedDate { get; set; }
        public string Password { get; set; }
        public int UserId { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
