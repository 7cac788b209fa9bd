using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.CommnuicationLogMessages;

namespace SOLRANEX.DBHelper
{
    public static class CommunicationLogDBHelper
    {
        /// <summary>
        /// The communication logs, newest first, each row carrying the count of all
        /// </summary>
        public static List<SearchCommunicationLog> SearchCommunicationLogs(SearchCommunicationLogReq request)
        {
            return DataAccess.Query<SearchCommunicationLog>(
                "SELECT \"Id\", \"BatchId\", \"TransactionLogId\", \"TerminalNodeId\" AS \"TerminalId\", \"MerchantRefId\" AS \"MerchantId\", " +
                "\"MessageTypeId\" AS \"MessageType\", \"MessageFormatId\" AS \"MessageFormat\", \"ServiceName\", \"PWMSId\", \"CreationDate\" AS \"InsertionDate\", " +
                "\"InternalRequest\", \"InternalResponse\", \"ExternalRequest\", \"ExternalResponse\", \"InternalRequestDateTime\" AS \"InternalRequestLogDateTime\", " +
                "\"InternalResponseDateTime\" AS \"InternalResponseLogDateTime\", \"ExternalRequestDateTime\" AS \"ExternalRequestLogDateTime\", " +
                "\"ExternalResponseDateTime\" AS \"ExternalResponseLogDateTime\", count(*) OVER () AS \"TotalCount\" FROM \"CommunicationLog\" ORDER BY \"Id\" DESC");
        }
    }
}
