/*
 * Request to search configuration parameters by an optional bank id and a parameter key, paged by
 * a start offset and a page length.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ConfParamaterMessages
{
    public class SearchConfParamReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public string ParamKey { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
