/*
 * Binds the mVisa P2M reversal request and response types to a generic service that supplies a
 * message type ID and service name to its base class and passes execution straight to that base.
 */
using Common.Constants;
using Common.Message.mVisaMessages;
using Common.Message.TransactionMessages;
using Hangfire;
using Common.Exceptions;
using Common.DbPropertyLayer;

namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// Class P2MReversalService works as contracted service to process  requests of mVisa P2M reversal transactions
    /// </summary>
    public class P2MReversalService : P2MReversalService<P2MReversalmVisaReq, P2MReversalmVisaRes>
    {

    }

    public class P2MReversalService<T, R> : P2MReversalBase<T, R> where T : P2MReversalmVisaReq, new() where R : P2MReversalmVisaRes, new()
    {
        protected override string MessageTypeID { get { return "0430"; } }
        protected override string ServiceName => "mVisaP2MReversal";

        /// <summary>
        /// Adds no behaviour of its own: the request and response are handed unchanged to the base
        /// implementation.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            base.Execute(requestParameter, responseParameter);
        }
    }
}
