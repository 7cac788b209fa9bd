using System;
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
        /// <summary>
        /// Whether a request of the terminal with the same request date and time was logged before
        /// </summary>
        /// <summary>
        /// The communication logs of the transaction, oldest first
        /// </summary>
        public static List<CommunicationLog> GetTransactionCommunicationLogs(long transactionId)
        {
            return DataAccess.Query<CommunicationLog>("SELECT * FROM \"CommunicationLog\" WHERE \"TransactionLogId\" = @transactionId ORDER BY \"Id\"", new { transactionId });
        }

        public static bool CheckRequestReplay(decimal terminalId, string requestDateTime)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"CommunicationLog\" l JOIN \"Terminal\" t ON t.\"NodeId\" = l.\"TerminalNodeId\" " +
                "WHERE t.\"TerminalId\" = @terminalId AND l.\"RequestDateTime\" = @requestDateTime)", new { terminalId, requestDateTime });
        }

    }
}
