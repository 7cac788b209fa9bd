/*
 * Holds one selectable value of a parameter with its display name. ParameterId is nullable, so a
 * value may have no parameter attached.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ParamterListValue
    {
        public string DisplayName { get; set; }
        public string Value { get; set; }
        public int? ParameterId { get; set; }
        public int Id { get; set; }
        public string Label { get; set; }
    }
}
