/*
 * Terminal module string constants, each valued with its own name, plus a numeric range from
 * 10000000 to 99999999.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class TerminalModuleConstants
    {
        public const string Cashier = "Cashier";
        public const string TerminalsInActive = "TerminalsInActive";
        public const string ValueAddedActionName = "ValueAddedActionName";
        public const string ValueAddedMenuTitle = "ValueAddedMenuTitle";
        public const string TerminalNotFound = "TerminalNotFound";
        public const string TerminalConfigurationNotFound = "TerminalConfigurationNotFound";
        /// <summary>
        /// Declared double, so integer ids must be compared against these bounds numerically, not
        /// as strings.
        /// </summary>
        public const double TerminalIdsFrom = 10000000;
        public const double TerminalIdsTo = 99999999;
    }
}
