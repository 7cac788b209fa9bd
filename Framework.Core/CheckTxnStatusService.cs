/*
 * Binds the status service to PayLink's CheckTxnStatus request and response.
 */
using Common.Message.CubeMessages.PayLink;


namespace Framework.Core
{
    public class CheckTxnStatusService : CheckTxnStatusService<CheckTxnStatusReq, CheckTxnStatusRes>
    {
    }
}
