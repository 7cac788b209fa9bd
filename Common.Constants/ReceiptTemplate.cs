using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public static class ReceiptTemplate
    {
        public static string HTMLTemplate { get; set; }
        public static string HTMLTemplateAr { get; set; }
    }
}
