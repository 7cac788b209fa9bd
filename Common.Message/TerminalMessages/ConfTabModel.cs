/*
 * Groups a ParamtersUITab with its ConfTabItem values, whose object Item is one of ConfTabItem's
 * known model types.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class ConfTabModel
    {
        public List<ConfTabItem> ParamtersValues { get; set; }
        public ParamtersUITab Tab { get; set; }
    }
}
