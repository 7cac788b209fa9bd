/*
 * Holds bulk merchant master action and controller name keys, each equal to its own identifier.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class BulkMerchantMasterConstants
    {
        public const string ActionName = "ActionName";
        public const string ControllerName = "ControllerName";
    }
}
