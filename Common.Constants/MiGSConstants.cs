using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class MiGSConstants
    {
        public const string MessaageTemplate = "MessaageTemplate";
        public const string MiGSURLFormat = "MiGSURLFormat";
    }
}
