/*
 * Wraps a single integer so that a query returning only a count can be read into a typed row.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class EntityCount
    {
        public int Count { get; set; }
    }
}
