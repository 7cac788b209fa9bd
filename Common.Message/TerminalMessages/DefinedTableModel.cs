/*
 * Describes a table-valued parameter as separate lists: colList for columns, RowList for row ids
 * and CellList for cells, each cell placed by its ColID and RowID.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class DefinedTableModel
    {
        public List<DefinedTableCell> CellList { get; set; }
        public List<Coloumns> colList { get; set; }
        public string paramterDescription { get; set; }
        public int paramterId { get; set; }
        public string paramterLabel { get; set; }
        public string paramterName { get; set; }
        public int paramterRefrenceId { get; set; }
        public List<int> RowList { get; set; }
    }
}
