/*
 * Holds a TouchPoint sub-merchant's id string and name, with an int row id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TouchPointAccount
    {
        public int Id { get; set; }
        public string SubMerchantId { get; set; }
        public string SubMerchantName { get; set; }
    }
}
