/*
 * Holds a country row with its name, dialling code and ISO code, keyed by a long id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Country
    {
        public string Name { get; set; }
        public long Id { get; set; }
        public string PhoneCode { get; set; }
        public string Iso { get; set; }
    }
}
