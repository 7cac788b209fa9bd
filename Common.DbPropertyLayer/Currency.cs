using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Currency
    {
        public string Describtion { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public int DecimalPlace { get; set; }
        public string DescriptionAr { get; set; }

        /// <summary>
        /// A currency written in a text (a receipt's amounts) reads as its name
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
