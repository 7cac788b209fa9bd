/*
 * Holds a labelled, named entry of a parameter, with a column id that is null when the entry has
 * none.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class DefinedTable
    {
        public int Id { get; set; }
        public int ParameterId { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }
        public int? ColId { get; set; }
    }
}
