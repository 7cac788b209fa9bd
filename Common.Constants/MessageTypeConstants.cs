/*
 * Holds message type codes in two forms: four-character strings that keep the leading zero, such
 * as MT0200 = "0200", and integers that drop it, such as MT200 = 200. The string "0200" and the
 * integer 200 never compare equal directly, so a comparison must use the form that matches the
 * value it checks.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class MessageTypeConstants
    {
        public const string MT0320 = "0320";
        public const string MT0500 = "0500";
        public const string MT0800 = "0800";
        public const string MT1210 = "1210";
        public const string MT1410 = "1410";
        public const string MT1430 = "1430";
        public const string MT1804 = "1804";
        public const string MT1814 = "1814";
        /// <summary>
        /// Integer forms exist only for 100, 200, 300, 600, 610, 700, 220 and 420. Of these, only
        /// 100, 200 and 220 also have string forms here.
        /// </summary>
        public const int MT100 = 100;
        public const int MT200 = 200;
        public const int MT300 = 300;
        public const int MT600 = 600;
        public const int MT610 = 610;
        public const int MT700 = 700;
        public const int MT220 = 220;
        public const string MT0100 = "0100";
        public const string MT0200 = "0200";
        public const string MT0220 = "0220";
        public const string MT0400 = "0400";
        public const string MT0904 = "0904";
        public const string MT1100 = "1100";
        public const string MT1200 = "1200";
        public const string MT1220 = "1220";
        public const string MT1400 = "1400";
        public const string MT1420 = "1420";
        /// <summary>
        /// The mVisa P2M reversal (advice) request, message type 0420
        /// </summary>
        public const int mVisaP2MReversalRequest = 420;
    }
}
