using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.DataMessages;
using Framework.Definitions.DataTransferObjects;
using Common.Message.TransactionMessages;
using SOLRANEX.mVisaManagement;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Searches Transaction 
    /// </summary>
    public class SearchAMSTransaction : SearchAMSTransaction<SearchAMSTransactionReq, SearchAMSTransactionRes>
    {

    }
}
