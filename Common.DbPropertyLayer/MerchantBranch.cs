/*
 * Holds a merchant's branch with its code, its name and the merchant's name, plus a deletion flag.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantBranch
    {
        public string Code { get; set; }
        public long Id { get; set; }
        public string MerchantName { get; set; }
        public bool IsDeleted { get; set; }
        public int MerchantRefId { get; set; }
        public string Name { get; set; }
    }
}
