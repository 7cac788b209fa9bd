/*
 * Binds the generic reversal base to the P2M reversal request and response types, kept abstract.
 */
using Common.Message.mVisaMessages;

namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// P2MReversalBase
    /// </summary>
    public abstract class P2MReversalBase : P2MReversalBase<P2MReversalmVisaReq, P2MReversalmVisaRes>
    {
        protected P2MReversalBase() { }
    }
}
