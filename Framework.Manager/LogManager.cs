using Framework.Definitions;
using System;
using Common.Constants;
using Common.DbPropertyLayer;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace Framework.Manager
{
    /// <summary>
    /// Writes the exception, communication and SMS logs; the id of an exception log is the error ticket a caller gets
    /// </summary>
    public static class LogManager
    {
        public static long LogException(Exception exception, long communicationLogId = 0, string clientIpAddress = null)
        {
            return LogException(null, exception, communicationLogId, clientIpAddress);
        }

        public static long LogException(string message, Exception exception, long communicationLogId = 0, string clientIpAddress = null)
        {
            try
            {
                return DataAccess.Insert(new ExceptionLog
                {
                    Message = message ?? exception?.Message,
                    ExceptionType = exception?.GetType().FullName,
                    StackTrace = exception?.ToString(),
                    CommunicationLogId = communicationLogId,
                    ClientIpAddress = clientIpAddress,
                    DateTime = DateTime.Now
                }, "Id");
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Exception log failed: {0}\n{1}", ex.Message, exception);
                return 0;
            }
        }

        public static long LogSMS(SMSAPIType smsApiType, string toMobileNumber, string logMessage, string status, long communicationId = 0, long? bankId = null)
        {
            if (communicationId > 0)
            {
                DataAccess.Execute("UPDATE \"SmsLog\" SET \"Status\" = @status WHERE \"Id\" = @communicationId", new { status, communicationId });
                return communicationId;
            }
            return DataAccess.Insert(new SmsLog
            {
                SMSAPIType = smsApiType.ToString(),
                MobileNumber = toMobileNumber,
                Message = logMessage,
                Status = status,
                BankId = bankId,
                CreationDate = DateTime.Now
            }, "Id");
        }

        public static long LogCommunicationMessage(string internalRequest, string internalResponse, string externalRequest, string externalResponse,
            long transactionLogId, long? terminalNodeId, int? merchantRefId, int? messageTypeId, int? messageFormatId, long batchId,
            string requestDateTime, long communicationLogId, string serviceName = null, string internalRequestDateTime = null, string internalResponseDateTime = null,
            string externalRequestDateTime = null, string externalResponseDateTime = null, int? pwmsId = null)
        {
            var log = new CommunicationLog
            {
                InternalRequest = internalRequest,
                InternalResponse = internalResponse,
                ExternalRequest = externalRequest,
                ExternalResponse = externalResponse,
                TransactionLogId = transactionLogId,
                TerminalNodeId = terminalNodeId,
                MerchantRefId = merchantRefId,
                MessageTypeId = messageTypeId,
                MessageFormatId = messageFormatId,
                BatchId = batchId,
                RequestDateTime = requestDateTime,
                ServiceName = serviceName,
                InternalRequestDateTime = internalRequestDateTime,
                InternalResponseDateTime = internalResponseDateTime,
                ExternalRequestDateTime = externalRequestDateTime,
                ExternalResponseDateTime = externalResponseDateTime,
                PWMSId = pwmsId,
                CreationDate = DateTime.Now
            };
            return SaveCommunicationLog(log, communicationLogId);
        }

        public static long LogCommunicationMessage(string encryptedInternalRequest, string encryptedInternalResponse, string encryptedExternalRequest,
            string encryptedExternalResponse, long communicationDuration, long? hostId, long? communicationLogId, int? messageTypeId, int? messageFormatId,
            int messageOriginId, string otherMessageOrigin, string traceId, long sourceTypeId, string entityName)
        {
            var log = new CommunicationLog
            {
                InternalRequest = encryptedInternalRequest,
                InternalResponse = encryptedInternalResponse,
                ExternalRequest = encryptedExternalRequest,
                ExternalResponse = encryptedExternalResponse,
                CommunicationDuration = communicationDuration,
                HostId = hostId,
                MessageTypeId = messageTypeId,
                MessageFormatId = messageFormatId,
                MessageOriginId = messageOriginId,
                ServiceName = entityName,
                CreationDate = DateTime.Now
            };
            return SaveCommunicationLog(log, communicationLogId.GetValueOrDefault());
        }

        /// <summary>
        /// A new log is inserted; with the id of an earlier one, the parts now given are added to it
        /// </summary>
        private static long SaveCommunicationLog(CommunicationLog log, long communicationLogId)
        {
            if (communicationLogId <= 0)
            {
                return DataAccess.Insert(log, "Id");
            }
            log.Id = communicationLogId;
            DataAccess.Execute("UPDATE \"CommunicationLog\" SET " +
                "\"InternalRequest\" = COALESCE(@InternalRequest, \"InternalRequest\"), \"InternalResponse\" = COALESCE(@InternalResponse, \"InternalResponse\"), " +
                "\"ExternalRequest\" = COALESCE(@ExternalRequest, \"ExternalRequest\"), \"ExternalResponse\" = COALESCE(@ExternalResponse, \"ExternalResponse\"), " +
                "\"ExternalResponseDateTime\" = COALESCE(@ExternalResponseDateTime, \"ExternalResponseDateTime\") WHERE \"Id\" = @Id", log);
            return communicationLogId;
        }
        public static void LogMessage(string message, MessageEventTypes eventType)
        {
            LogMessage(message, eventType.ToString());
        }

        public static void LogMessage(string message, LogSeverity severity)
        {
            LogMessage(message, severity.ToString());
        }

        public static void LogMessage(string message, int eventType)
        {
            LogMessage(message, eventType.ToString());
        }

        public static void LogMessage(System.Text.StringBuilder serviceLogs, string serviceName)
        {
            LogMessage(serviceLogs.ToString(), serviceName);
        }

        public static void LogMessage(string message, string eventType)
        {
            try
            {
                DataAccess.Insert(new SystemEventLog { Message = message, EventType = eventType, CreationDate = DateTime.Now }, "Id");
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Event log failed: {0}", ex.Message);
            }
        }

        /// <summary>
        /// LogCommunicationMessage in the background: the content (an encrypted response) is added to the log of trackingId
        /// </summary>
        public static void LogCommunicationMessageAsync(string url, string content, string methodName, string contentType, long communicationFlow,
            long? status, int? transactionTypeId, int? messageTypeId, int? cardNumber, long? terminalId, string additionalInformation, long trackingId,
            string communicationServiceName = null)
        {
            System.Threading.Tasks.Task.Run(() => LogCommunicationMessage(url, content, methodName, contentType, communicationFlow, status, transactionTypeId,
                messageTypeId, cardNumber, terminalId.GetValueOrDefault(), additionalInformation, trackingId, communicationServiceName));
        }

        public static void LogCommunicationMessageAsync(string encryptedDataOut = null, string encryptedDataIn = null, string communicationKind = null)
        {
            System.Threading.Tasks.Task.Run(() => LogCommunicationMessage(null, null, encryptedDataOut, encryptedDataIn, 0, null, null, null, null, 0, null, null, 0, communicationKind));
        }
    }
}
