/*
 * Holds a single string constant whose value matches its member name.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public static class mVisaConstants
    {
        public const string mVisa = "mVisa";
    }
}
