/*
 * One audit entry: a data string together with the user, IP address, session id and creation date
 * behind it.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Audit
    {
        public DateTime CreationDate { get; set; }
        public int AuditId { get; set; }
        public string Data { get; set; }
        public string IpAddress { get; set; }
        public string SessionId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
    }
}
