/*
 * Holds an issuance office with its name and an optional governorate.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class IssuancePlaceOffice
    {
        public string Name { get; set; }
        public long Id { get; set; }
        /// <summary>
        /// GovernorateId is int? while Governorate.Id is long, so matching the two needs a widening
        /// conversion.
        /// </summary>
        public int? GovernorateId { get; set; }
    }
}
