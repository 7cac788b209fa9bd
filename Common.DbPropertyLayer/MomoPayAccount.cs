using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MomoPayAccount
    {
        public long Id { get; set; }
        public bool EnableMomoQRGenerator { get; set; }
    }
}
