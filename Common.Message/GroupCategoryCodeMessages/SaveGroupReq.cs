/*
 * Transform request that carries one BankGroup record to be saved.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class SaveGroupReq : TransformRequestBase
    {
        public BankGroup Group { get; set; }
    }
}
