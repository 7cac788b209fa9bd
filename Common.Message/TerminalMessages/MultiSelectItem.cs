/*
 * One option of a MultiSelectModel, with a DisplayName, a Value string and a Selected flag.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class MultiSelectItem
    {
        public string DisplayName { get; set; }
        public bool Selected { get; set; }
        public string Value { get; set; }
    }
}
