/*
 * Records a single login attempt of a user with its time, IP address and notes.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class LoginTrialsDetails
    {
        public long Id { get; set; }
        public DateTime DateTime { get; set; }
        public string IpAddress { get; set; }
        public string Notes { get; set; }
        public int UserId { get; set; }
    }
}
