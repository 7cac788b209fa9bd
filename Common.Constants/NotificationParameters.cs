/*
 * Exposes one settable static string, SubscripType_ForOneUser, shared across the whole process.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class NotificationParameters
    {
        public static string SubscripType_ForOneUser { get; set; }
    }
}
