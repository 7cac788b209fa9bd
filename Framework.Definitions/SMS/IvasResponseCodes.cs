/*
 * Holds one static, settable int named success, 0 until assigned.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions.SMS
{
    public class IvasResponseCodes
    {
        public static int success { get; set; }
    }
}
