/*
 * Names a terminal model and ties it to a terminal type by id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TerminalModel
    {
        public int TerminalTypeId { get; set; }
        public int Id { get; set; }
        public string ModelName { get; set; }
    }
}
