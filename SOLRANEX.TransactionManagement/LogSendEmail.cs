/*
 * Records that an email was sent for a transaction by saving the address, the transaction id and
 * the local time to the send-email log, then reports success.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using System;

namespace SOLRANEX.TransactionManagement
{
    public class LogSendEmail : LogSendEmail<Common.Message.TransactionMessages.LogSendEmailReq
        , Common.Message.TransactionMessages.LogSendEmailRes> { }

    public class LogSendEmail<T, R> : Framework.Core.TransformOperationBase<T, R>
        where T : Common.Message.TransactionMessages.LogSendEmailReq, new()
        where R : Common.Message.TransactionMessages.LogSendEmailRes, new()
    {
        /// <summary>
        /// Both checks raise the same InvalidTransactionId error, so a blank email is reported
        /// exactly like a missing transaction id.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.Email) || !requestParameter.TxnId.HasValue)
            {
                throw new SOLRANEXBusinessException(BusinessExceptionConstants.InvalidTransactionId);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // RequestDateTime uses local server time, not UTC. TxnId falls back to 0 through
            // GetValueOrDefault if no value is present.
            SendEmailLogsDBHelper.SaveSendEmailLogs(new SendEmailLogs()
            {
                Email = requestParameter.Email,
                TxnId = requestParameter.TxnId.GetValueOrDefault(),
                RequestDateTime = DateTime.Now
            });

            responseParameter.Success = SuccessEnum.Success;
        }
    }

}
