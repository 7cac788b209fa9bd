/*
 * Holds an untyped list of services, so each entry must be cast before use.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AccountPaymentDetails
    {
        public List<object> Services { get; set; }
    }
}
