/*
 * Holds a governorate as a name and a long id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Governorate
    {
        public string Name { get; set; }
        public long Id { get; set; }
    }
}
