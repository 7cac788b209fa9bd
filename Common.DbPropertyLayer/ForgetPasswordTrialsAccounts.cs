/*
 * Records a forgotten-password attempt: the user, mobile number, one-time code and creation time.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ForgetPasswordTrialsAccounts
    {
        public long Id { get; set; }
        public DateTime DateTimeCreated { get; set; }
        /// <summary>
        /// Because the code is numeric, a code written with leading zeros, such as 012345, is
        /// stored and read back as 12345.
        /// </summary>
        public long OtpCode { get; set; }
        public string UserMobileNumber { get; set; }
        public string UserName { get; set; }
    }
}
