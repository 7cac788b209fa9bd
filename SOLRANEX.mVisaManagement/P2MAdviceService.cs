/*
 * Specializes the generic P2M reversal base for advice messages by supplying message type 0230 and
 * service name mVisaP2MAdvice; the non-generic class fixes the default request and response types.
 */
using Common.Message.mVisaMessages;

namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// API Function - P2MAdviceService
    /// </summary>
    public class P2MAdviceService : P2MAdviceService<P2MReversalmVisaReq, P2MReversalmVisaRes>
    {
    }
    /// <summary>
    /// API Function - P2MAdviceService
    /// </summary>
    public class P2MAdviceService<T, R> : P2MReversalBase<T, R>
           where T : P2MReversalmVisaReq, new()
           where R : P2MReversalmVisaRes, new()
    {
        protected override string MessageTypeID => "0230";

        protected override string ServiceName => "mVisaP2MAdvice";

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Adds no steps of its own, so all processing is inherited.
            base.Execute(requestParameter, responseParameter);
        }
    }
}
