/*
 * An SMS reply's numeric code and message text, with lowercase names.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions.SMS
{
    public class IvasSMSRes
    {
        public int code { get; set; }
        public string message { get; set; }
    }
}
