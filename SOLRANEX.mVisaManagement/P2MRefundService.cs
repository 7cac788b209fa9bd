/*
 * Binds the generic refund service to the P2M refund request and response types.
 */
using Common.Message.EBCMessages;
using Common.Message.mVisaMessages;
using SOLRANEX.Adapters;

namespace SOLRANEX.mVisaManagement
{
    public class P2MRefundService : P2MRefundService<P2MRefundmVisaReq, P2MRefundmVisaRes> { }
}
