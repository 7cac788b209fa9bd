/*
 * Holds the action, controller and exception controller name keys for PWMS logs, each text equal
 * to its name.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class PWMSLogModuleConstants
    {
        public const string ActionName = "ActionName";
        public const string ControllerName = "ControllerName";
        public const string ExceptionControllerName = "ExceptionControllerName";
    }
}
