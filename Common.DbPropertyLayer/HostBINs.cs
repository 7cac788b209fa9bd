/*
 * Links a card BIN to a host through HostRefID, with the date the link was made.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class HostBINs
    {
        public int Id { get; set; }
        public int HostRefID { get; set; }
        /// <summary>
        /// BIN is held as an int, so it is compared numerically, not as a prefix string.
        /// </summary>
        public int BIN { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
