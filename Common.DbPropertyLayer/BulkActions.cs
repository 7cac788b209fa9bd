/*
 * An action on a bulk terminal upload, with a status, an OnSpot flag and an optional update date.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkActions
    {
        public long Id { get; set; }
        public long BulkTerminalMasterId { get; set; }
        public DateTime CreationDate { get; set; }
        public bool OnSpot { get; set; }
        public int StatusId { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
