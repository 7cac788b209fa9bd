/*
 * A bank's code, name, logo bytes and active flag; LastSettCycleDate may be null, while
 * LastSettCycleNum defaults to 0.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Bank
    {
        public string Code { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public byte[] Logo { get; set; }
        public DateTime InsertionDate { get; set; }
        public bool IsUnThemedQREnabled { get; set; }
        public DateTime? LastSettCycleDate { get; set; }
        public int LastSettCycleNum { get; set; }
    }
}
