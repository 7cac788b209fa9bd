/*
 * Decides whether a transaction receipt may be emailed to an address again. ValidateRequest
 * rejects a request that lacks the email or transaction ID; Execute counts earlier send-log
 * entries for that pair and compares them with a configured maximum.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TransactionManagement
{
    public class FetchLogSendEmail : FetchLogSendEmail<FetchLogSendEmailReq, FetchLogSendEmailRes>
    {
    }

    public class FetchLogSendEmail<T, R> : TransformOperationBase<T, R>
        where T : FetchLogSendEmailReq, new()
        where R : FetchLogSendEmailRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // An empty email and a missing transaction ID both raise InvalidTransactionId.
            if (string.IsNullOrWhiteSpace(requestParameter.Email) || !requestParameter.TxnId.HasValue)
            {
                throw new SOLRANEXBusinessException(BusinessExceptionConstants.InvalidTransactionId);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            var listSendEmailLogs = SendEmailLogsDBHelper.GetSendEmailLogs(requestParameter.TxnId.GetValueOrDefault(),
                requestParameter.Email);
            if (listSendEmailLogs != null)
            {
                var maxEmailsToBeSentTo =
                    System.Convert.ToInt32(
                        SysConfigurationManager.GetConfParameterValue(
                            ConfParameterConstants.MaxNoOfTimesToSendSameReceiptToSameEmail));
                // The comparison is strict: with a maximum of 3, two earlier sends allow another
                // and three do not; a null log list leaves IsVaild at its default.
                responseParameter.IsVaild = listSendEmailLogs.Count < maxEmailsToBeSentTo;
            }

            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
