using Common.Constants;
using Common.Message.mVisaMessages;
using Common.Message.TransactionMessages;
using Hangfire;
using Common.Exceptions;
using Common.DbPropertyLayer;

namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// Class P2MService works as contracted service to process  requests of mVisa P2M transactions
    /// </summary>
    public class P2MService : P2MService<P2MmVisaReq, P2MmVisaRes>
    {

    }
}
