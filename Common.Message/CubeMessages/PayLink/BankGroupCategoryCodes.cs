using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A group of the merchant's bank with its merchant category codes
    /// </summary>
    public class BankGroupCategoryCodes
    {
        public BankGroup Group { get; set; }
        public List<GroupCategoryCode> CategoryCodes { get; set; }
    }
}
