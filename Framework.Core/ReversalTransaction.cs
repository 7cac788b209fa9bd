/*
 * Binds the generic reversal operation to its concrete request and response types.
 */
using Common.Message.Framework.core;

namespace Framework.Core
{
    public class ReversalTransaction : ReversalTransaction<ReversalTransactionReq, ReversalTransactionRes>
    {

    }
}
