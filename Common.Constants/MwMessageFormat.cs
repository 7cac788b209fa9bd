/*
 * Exposes one settable static MessageFormat, HOST_UPG_1, that is shared process-wide.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public static class MwMessageFormat
    {
        public static MessageFormat HOST_UPG_1 { get; set; }
    }
}
