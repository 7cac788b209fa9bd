using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TouchPointAccount
    {
        public int Id { get; set; }
    }
}
