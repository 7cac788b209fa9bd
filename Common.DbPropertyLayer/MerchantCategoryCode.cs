/*
 * Holds a merchant category as a name and an int id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantCategoryCode
    {
        public string CatName { get; set; }
        public int Id { get; set; }
    }
}
