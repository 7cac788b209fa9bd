/*
 * Two string constants, each holding its own identifier as its value, for the support material
 * module.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class SupportMaterialModuleConstants
    {
        public const string SupportMaterialActionName = "SupportMaterialActionName";
        public const string SupportMaterialControllerName = "SupportMaterialControllerName";
    }
}
