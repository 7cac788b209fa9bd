/*
 * Names a parameter UI tab. DisplayOrder is nullable, so a tab without an order reads null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ParamtersUITab
    {
        public int? DisplayOrder { get; set; }
        public string TabName { get; set; }
        public int Id { get; set; }
    }
}
