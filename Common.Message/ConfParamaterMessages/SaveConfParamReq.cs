/*
 * Request to save one configuration parameter, carried whole as a ConfParameter.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.ConfParamaterMessages
{
    public class SaveConfParamReq : TransformRequestBase
    {
        public ConfParameter ConfParameter { get; set; }
    }
}
