using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MomoPayAccount
    {
        public bool EnableMomoQRGenerator { get; set; }
    }
}
