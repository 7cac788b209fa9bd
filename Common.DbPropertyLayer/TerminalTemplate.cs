/*
 * Holds a named terminal template with its configuration profile id, an optional bank and terminal
 * type, and a deleted flag.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TerminalTemplate
    {
        public long? BankId { get; set; }
        public int ConfigurationProfile_Id { get; set; }
        public int Id { get; set; }
        public bool IsDeleted { get; set; }
        public string TemplateName { get; set; }
        public int? TerminalType_Id { get; set; }
    }
}
