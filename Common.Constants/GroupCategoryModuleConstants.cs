/*
 * Holds the group category module's action and controller name keys, each valued with its own
 * identifier.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class GroupCategoryModuleConstants
    {
        public const string GroupCategoryActionName = "GroupCategoryActionName";
        public const string GroupCategoryControllerName = "GroupCategoryControllerName";
    }
}
