using Common.Constants;
using Common.Message.mVisaMessages;
using Common.Message.TransactionMessages;
using Framework.Core.Balance;
using Framework.Core.Management;
using Framework.Definitions.Extentions;
using Framework.Definitions.Security;
using Framework.Manager.CoreManager;
using Hangfire;
using static Common.Constants.MoneyTransferMessageConstants;
using static Common.Constants.P2MTransactionFixedFileds;
using Common.Exceptions;
using Framework.Core.Security.Indermediary;
using Framework.Core.Transactions;
using SOLRANEX.HostsCommunicatorEngine.HostService;
using SOLRANEX.ISOEngine.Core;
using SOLRANEX.Utilities.ClearingProcess;
using SOLRANEX.Utilities.Logging;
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
