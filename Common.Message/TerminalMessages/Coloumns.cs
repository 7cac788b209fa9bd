/*
 * Describes one column of a DefinedTableModel; ColID is the key that DefinedTableCell.ColID also
 * carries.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class Coloumns
    {
        public string ColLabel { get; set; }
        public string ColName { get; set; }
        public int ColID { get; set; }
    }
}
