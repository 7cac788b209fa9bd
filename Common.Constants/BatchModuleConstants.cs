/*
 * Holds the batch module's action and controller name keys, each valued with its own identifier.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class BatchModuleConstants
    {
        public const string BatchActionName = "BatchActionName";
        public const string BatchControllerName = "BatchControllerName";
    }
}
