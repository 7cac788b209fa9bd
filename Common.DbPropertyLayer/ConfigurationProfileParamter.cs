/*
 * Holds one parameter value of a configuration profile, placed by optional row and column ids,
 * with the value kept as text whatever the parameter's type.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ConfigurationProfileParamter
    {
        public int? ColoumnId { get; set; }
        public int ConfigurationProfileId { get; set; }
        public int ParameterId { get; set; }
        public string ParamterValue { get; set; }
        public int? RowId { get; set; }
        public int Id { get; set; }
    }
}
