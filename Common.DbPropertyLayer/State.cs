/*
 * Holds a state's name and id, with a country id that may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class State
    {
        public string Name { get; set; }
        public long Id { get; set; }
        public long? CountryId { get; set; }
    }
}
