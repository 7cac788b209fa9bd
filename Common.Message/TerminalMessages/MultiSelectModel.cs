/*
 * Describes a choice parameter with its MultiSelectItem options; IsMultiSelect is false unless
 * set, and RefrenceId is nullable, unlike DefinedTableModel's int paramterRefrenceId.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class MultiSelectModel
    {
        public string Description { get; set; }
        public bool IsMultiSelect { get; set; }
        public List<MultiSelectItem> Items { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }
        public int? RefrenceId { get; set; }
    }
}
