/*
 * An application version number per terminal type; BankId is nullable, so a row may have no bank.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ApplicationVersion
    {
        public long? BankId { get; set; }
        public string VersionNo { get; set; }
        public int Id { get; set; }
        public int TerminalType_Id { get; set; }
    }
}
