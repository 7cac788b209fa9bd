/*
 * A named configuration value, which may belong to one bank.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ConfParameter
    {
        public long? BankId { get; set; }
        public string ParamName { get; set; }
        public int Id { get; set; }
        public string ParamValue { get; set; }
        /// <summary>
        /// ParamKey has no column of its own; it reads and writes ParamName, so setting either one
        /// changes both.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string ParamKey { get { return ParamName; } set { ParamName = value; } }
    }
}
