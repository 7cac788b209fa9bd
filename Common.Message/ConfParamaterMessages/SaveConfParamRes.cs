/*
 * Response to saving a configuration parameter, carrying the saved parameter's integer Id.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ConfParamaterMessages
{
    public class SaveConfParamRes : TransformResponseBase
    {
        public int Id { get; set; }
    }
}
