/*
 * One cell of a defined table, placed by ColID and RowID, with its Value as text.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class DefinedTableCell
    {
        public int ColID { get; set; }
        public int RowID { get; set; }
        public string Value { get; set; }
    }
}
