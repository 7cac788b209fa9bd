/*
 * Response listing ConfParameter records; the list stays null unless the handler fills it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ConfParamaterMessages
{
    public class FetchAllConfParamRes : TransformResponseBase
    {
        public List<ConfParameter> ConfParams { get; set; }
    }
}
