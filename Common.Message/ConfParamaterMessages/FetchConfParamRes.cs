/*
 * Response holding one ConfParameter record, null unless set.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ConfParamaterMessages
{
    public class FetchConfParamRes : TransformResponseBase
    {
        public ConfParameter ConfParameter { get; set; }
    }
}
