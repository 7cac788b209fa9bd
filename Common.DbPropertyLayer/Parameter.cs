using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Parameter
    {
        public int? ParamtersUiTabId { get; set; }
        public int? DisplayOrder { get; set; }
        public bool? IsTerminalSpecific { get; set; }
        public int Id { get; set; }
        public bool? IsMulti { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// The parameter's id as the values of a configuration profile name it (ConfigurationProfileParamter.ParameterId)
        /// </summary>
        public int RefrenceId { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The id of the parameter's (first) value in the configuration profile it was read for
        /// </summary>
        public int? ParamterId { get; set; }
    }
}
