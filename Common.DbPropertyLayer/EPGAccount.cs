/*
 * Holds the login of an EPG account together with its SSL certificate, whose content and password
 * are both kept as strings.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class EPGAccount
    {
        public int Id { get; set; }
        public string Customer { get; set; }
        public string Password { get; set; }
        public string SSLCertContent { get; set; }
        public string SSLCertPassword { get; set; }
        public string UserName { get; set; }
    }
}
