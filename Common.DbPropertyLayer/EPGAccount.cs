using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class EPGAccount
    {
        public int Id { get; set; }
    }
}
