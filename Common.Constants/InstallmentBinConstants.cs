/*
 * Holds the installment bin module's action and controller name keys, each valued with its own
 * identifier.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class InstallmentBinConstants
    {
        public const string InstallmentBinActionName = "InstallmentBinActionName";
        public const string InstallmentBinControllerName = "InstallmentBinControllerName";
    }
}
