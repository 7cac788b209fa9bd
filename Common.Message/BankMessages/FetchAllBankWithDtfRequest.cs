/*
 * Request for banks, named FetchAllBankWithDtf; it adds no fields to its base.
 */
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class FetchAllBankWithDtfRequest : TransformRequestBase
    {
    }
}
