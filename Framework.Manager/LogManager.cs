/*
 * Writes rows to the exception, SMS, communication and system event log tables through DataAccess,
 * each stamped with local time, and returns the new row's id where there is one. Every
 * LogCommunicationMessage overload, and each background form, builds one CommunicationLog from its
 * own argument shape and ends in SaveCommunicationLog. That method inserts a row when no earlier
 * id is given, and otherwise fills the given message parts into that row, so a caller can keep the
 * returned id and complete the log later. The LogMessage overloads turn their type or severity
 * into text and end in the string form. Only the exception and event writers catch their own
 * failures.
 */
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
            // A null message makes the row take the exception's own Message.
            return LogException(null, exception, communicationLogId, clientIpAddress);
        }

        /// <summary>
        /// An explicit message wins over exception.Message, and StackTrace holds
        /// exception.ToString() rather than only the trace. A null exception still writes a row
        /// that carries just the message.
        /// </summary>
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
                // A failed insert is reported on standard error with the original exception, so
                // neither is lost silently.
                Console.Error.WriteLine("Exception log failed: {0}\n{1}", ex.Message, exception);
                // Callers receive 0 in place of a row id when the log could not be written.
                return 0;
            }
        }

        public static long LogSMS(SMSAPIType smsApiType, string toMobileNumber, string logMessage, string status, long communicationId = 0, long? bankId = null)
        {
            // A positive id names an existing SmsLog row. Only its Status is changed, every other
            // argument is ignored, and the same id is returned.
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

        /// <summary>
        /// When communicationLogId is above 0, SaveCommunicationLog updates that row instead of
        /// inserting one.
        /// </summary>
        public static long LogCommunicationMessage(string internalRequest, string internalResponse, string externalRequest, string externalResponse,
            long transactionLogId, long? terminalNodeId, int? merchantRefId, int? messageTypeId = null, int? messageFormatId = null, long batchId = 0,
            string requestDateTime = null, long communicationLogId = 0, string serviceName = null, string internalRequestDateTime = null, string internalResponseDateTime = null,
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
            // In the update case, only the four message columns and ExternalResponseDateTime are
            // written; the other fields built above are dropped.
            return SaveCommunicationLog(log, communicationLogId);
        }

        /// <summary>
        /// Duration, host and message origin are stored, but otherMessageOrigin, traceId and
        /// sourceTypeId have no field set and are not kept.
        /// </summary>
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
            // A null communicationLogId becomes 0, which inserts a new row.
            return SaveCommunicationLog(log, communicationLogId.GetValueOrDefault());
        }

        /// <summary>
        /// The form the mVisa operations use: the external request or response (reqMessage, resMessage) of the
        /// transaction txnId, its times, and the service (iMD); with parentLogID the parts now given are added to that
        /// log. The loyalty token addresses, codes, session, message id, device and IMEI have no column and are not kept
        /// </summary>
        public static long LogCommunicationMessage(string reqLoyaltyGenerateTokenAddr, string resLoyaltyGenerateTokenAddr, string reqMessage, string resMessage,
            long txnId, int? terminalNode, int? merchantRefId, int? fromCode, int? toCode, long sessionId, string MsgID, long? parentLogID, string iMD,
            string deviceID, string imei, string requestDateTime, string responseDateTime)
        {
            var log = new CommunicationLog
            {
                ExternalRequest = reqMessage,
                ExternalResponse = resMessage,
                TransactionLogId = txnId,
                TerminalNodeId = terminalNode,
                MerchantRefId = merchantRefId,
                ServiceName = iMD,
                ExternalRequestDateTime = requestDateTime,
                ExternalResponseDateTime = responseDateTime,
                CreationDate = DateTime.Now
            };
            // With no parentLogID the value is 0 and a new row is inserted.
            return SaveCommunicationLog(log, parentLogID.GetValueOrDefault());
        }

        /// <summary>
        /// The form the NPS refund uses: a new log of the external message (ExternalMessageType) with the merchant,
        /// terminal node and mode (the message origin) given; ParentId, the log it follows, is kept as its transaction log id
        /// </summary>
        public static long LogCommunicationMessage(string ExternalMessageType, long? MerchantId = null, long? TerminalId = null, int? ModeId = null, long? ParentId = null)
        {
            // MerchantRefId is an int, so a MerchantId above int.MaxValue is stored as null
            // instead of being cast. For example, 3000000000 becomes null.
            var log = new CommunicationLog
            {
                ExternalRequest = ExternalMessageType,
                MerchantRefId = MerchantId.HasValue && MerchantId.Value <= int.MaxValue ? (int?)MerchantId.Value : null,
                TerminalNodeId = TerminalId,
                MessageOriginId = ModeId,
                TransactionLogId = ParentId,
                CreationDate = DateTime.Now
            };
            // This form always inserts a new row.
            return SaveCommunicationLog(log, 0);
        }

        /// <summary>
        /// A new log is inserted; with the id of an earlier one, the parts now given are added to it
        /// </summary>
        private static long SaveCommunicationLog(CommunicationLog log, long communicationLogId)
        {
            // An id of zero or less means a new row; Insert returns the generated Id.
            if (communicationLogId <= 0)
            {
                return DataAccess.Insert(log, "Id");
            }
            // The id is set on the object so the @Id parameter of the UPDATE binds to the row
            // being completed.
            log.Id = communicationLogId;
            // COALESCE keeps a column's current value wherever the new one is null. For example, a
            // row inserted with only ExternalRequest, then saved again with only ExternalResponse
            // and its id, ends up holding both.
            DataAccess.Execute("UPDATE \"CommunicationLog\" SET " +
                "\"InternalRequest\" = COALESCE(@InternalRequest, \"InternalRequest\"), \"InternalResponse\" = COALESCE(@InternalResponse, \"InternalResponse\"), " +
                "\"ExternalRequest\" = COALESCE(@ExternalRequest, \"ExternalRequest\"), \"ExternalResponse\" = COALESCE(@ExternalResponse, \"ExternalResponse\"), " +
                "\"ExternalResponseDateTime\" = COALESCE(@ExternalResponseDateTime, \"ExternalResponseDateTime\") WHERE \"Id\" = @Id", log);
            // The given id is returned even if no row had that id and the UPDATE changed nothing.
            return communicationLogId;
        }

        /// <summary>
        /// Each enum overload stores the member's name as the event type.
        /// </summary>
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

        public static void LogMessage(string message, SOLRANEXLogSeverity severity)
        {
            LogMessage(message, severity.ToString());
        }

        /// <summary>
        /// A message of a middleware module (MWModule), with its severity (Severity)
        /// </summary>
        public static void LogMessage(string message, int severity, int module)
        {
            // The module and severity are cast to their enums and printed by name, giving
            // "[Module] message"; a number with no enum member prints as digits. For example,
            // module 99 gives "[99] message".
            LogMessage(string.Format("[{0}] {1}", (MWModule)module, message), ((Severity)severity).ToString());
        }

        public static void LogMessage(System.Text.StringBuilder serviceLogs, string serviceName)
        {
            // The service name is stored as the event type.
            LogMessage(serviceLogs.ToString(), serviceName);
        }

        /// <summary>
        /// Every LogMessage overload ends here.
        /// </summary>
        public static void LogMessage(string message, string eventType)
        {
            try
            {
                DataAccess.Insert(new SystemEventLog { Message = message, EventType = eventType, CreationDate = DateTime.Now }, "Id");
            }
            catch (Exception ex)
            {
                // A failed insert is reported only on standard error; the caller is never told.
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
            // Runs on the thread pool and discards the result, so the caller never sees errors.
            // The arguments bind by position to the first overload: url, content, methodName and
            // contentType fill the two internal and two external message columns, and trackingId
            // is the communication log id. With a positive trackingId, only those four columns are
            // added to that row.
            System.Threading.Tasks.Task.Run(() => LogCommunicationMessage(url, content, methodName, contentType, communicationFlow, status, transactionTypeId,
                messageTypeId, cardNumber, terminalId.GetValueOrDefault(), additionalInformation, trackingId, communicationServiceName));
        }

        /// <summary>
        /// The form the NPS refund uses: in the background, the external response (ExternalMessageType) is added to the
        /// log whose id its callers pass as MerchantId
        /// </summary>
        public static void LogCommunicationMessageAsync(long MerchantId, string ExternalMessageType)
        {
            // The value passed as MerchantId is used as the log id. Above 0, the row gets this
            // ExternalResponse; otherwise a new row holding only ExternalResponse is inserted.
            System.Threading.Tasks.Task.Run(() => SaveCommunicationLog(new CommunicationLog { ExternalResponse = ExternalMessageType }, MerchantId));
        }

        public static void LogCommunicationMessageAsync(string encryptedDataOut = null, string encryptedDataIn = null, string communicationKind = null)
        {
            // Binds to the encrypted-message overload with a null log id, so each call inserts a
            // new row. The outgoing data goes in ExternalRequest, the incoming data in
            // ExternalResponse, and communicationKind becomes ServiceName.
            System.Threading.Tasks.Task.Run(() => LogCommunicationMessage(null, null, encryptedDataOut, encryptedDataIn, 0, null, null, null, null, 0, null, null, 0, communicationKind));
        }
    }
}
