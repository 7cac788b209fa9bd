/*
 * Records one past password value for a user, with the date it changed.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class UserPasswordHistory
    {
        public long Id { get; set; }
        public DateTime ChangeDate { get; set; }
        public int UserId { get; set; }
        public string UserPassword { get; set; }
    }
}
