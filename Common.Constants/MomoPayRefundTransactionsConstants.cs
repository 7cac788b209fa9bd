/*
 * Holds two string constants, ActionName and ControllerName, each equal to its own name.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class MomoPayRefundTransactionsConstants
    {
        public const string ActionName = "ActionName";
        public const string ControllerName = "ControllerName";
    }
}
