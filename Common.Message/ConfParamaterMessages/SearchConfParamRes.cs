/*
 * Response to a configuration parameter search, carrying the ConfParameter records that were
 * found.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ConfParamaterMessages
{
    public class SearchConfParamRes : TransformResponseBase
    {
        public List<ConfParameter> ConfParams { get; set; }
    }
}
