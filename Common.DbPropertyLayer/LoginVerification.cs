/*
 * Holds a verification code sent to a user at login, with its message and timing.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class LoginVerification
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Date is a DateTime while Time and ExpiryTime are TimeSpans, so the moment of sending is
        /// split across two fields.
        /// </summary>
        public TimeSpan ExpiryTime { get; set; }
        public string Message { get; set; }
        public TimeSpan Time { get; set; }
        public int UserId { get; set; }
        public string VerifactionCode { get; set; }
    }
}
