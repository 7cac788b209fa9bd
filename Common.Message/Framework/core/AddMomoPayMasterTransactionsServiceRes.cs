/*
 * Response with no fields beyond its base type.
 */
using Framework.Definitions;

namespace Common.Message.Framework.core
{
    public class AddMomoPayMasterTransactionsServiceRes : ResponseBase
    {
    }
}
