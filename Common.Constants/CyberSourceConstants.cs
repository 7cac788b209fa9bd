/*
 * Groups operation kinds under a static class, so callers write
 * CyberSourceConstants.TrasnactionType.
 */
namespace Common.Constants
{
    public static class CyberSourceConstants
    {
        /// <summary>
        /// The CyberSource operation a request asks for
        /// </summary>
        public enum TrasnactionType
        {
            /// <summary>
            /// Values follow declaration order: Auth is 0, Sale 3, Refund 11 and VoidTransaction
            /// 12. Inserting a member renumbers every member after it.
            /// </summary>
            Auth,
            StandAloneAuth,
            StandAloneAuthReversall,
            Sale,
            Reversal,
            AuthReversal,
            PreAuthCompletion,
            ExecuteDecisionManager,
            TransactionSearch,
            TimeOutVoid,
            TimeOutReversal,
            Refund,
            VoidTransaction,
        }
    }
}
