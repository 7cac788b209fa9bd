/*
 * Runs each terminal operation inside one frame: FillInternalRequest, then the terminal checks,
 * which set the request's merchant and terminal, then the derived operation. Whether the operation
 * succeeds or throws, the response is serialized into InternalResponse and a communication log is
 * saved. On a throw the exception is also logged against that log's id, and its ticket joins the
 * message. Derived operations add their hashed fields through SecuredFields, and use the helpers
 * to turn outside answers and stored transactions into errors.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

namespace SOLRANEX.CubeManagement
{
    /// <summary>
    /// A terminal's operation of the Cube service, with ExecuteTransaction's own checks of a terminal's request: its
    /// fields, its secure hash (while SecureHashEnabled: the HMAC of the merchant and terminal ids, the local time and
    /// the operation's own fields, keyed with the terminal secret), the merchant, the terminal (not deleted) and their
    /// link. A failure answers Success Fail with the error ticket and its reason in MWMessage (ERR-&lt;id&gt;:&lt;reason&gt;);
    /// each request is kept in the communication log
    /// </summary>
    public abstract class CubeTerminalOperationBase<T, R> : CubeOperationBase<T, R>
        where T : CubeTerminalRequestBase, new()
        where R : CubeTerminalResponseBase, new()
    {
        /// <summary>
        /// Both are set by the request checks before the operation runs, so
        /// ExecuteTerminalOperation can use them; a failure earlier leaves them null, which the log
        /// builder allows for with ?.
        /// </summary>
        protected Merchant RequestMerchant { get; private set; }
        protected Terminal RequestTerminal { get; private set; }

        /// <summary>
        /// The fields of the request that its secure hash covers besides the merchant and terminal ids and the local time
        /// </summary>
        protected virtual Dictionary<string, string> SecuredFields(T requestParameter)
        {
            // A new dictionary each call, to which the hash check then adds the three common
            // fields.
            return new Dictionary<string, string>();
        }

        protected abstract void ExecuteTerminalOperation(T requestParameter, R responseParameter);

        protected override void Execute(T requestParameter, R responseParameter)
        {
            long communicationLogId = 0;
            try
            {
                FillInternalRequest(requestParameter);
                CheckTerminalRequest(requestParameter);
                ExecuteTerminalOperation(requestParameter, responseParameter);
                responseParameter.Success = SuccessEnum.Success;
                // An operation that set its own message keeps it; otherwise the answer reads
                // "Success".
                responseParameter.MWMessage = responseParameter.MWMessage ?? SuccessEnum.Success.ToString();
                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out communicationLogId);
            }
            catch (Exception ex)
            {
                // A SOLRANEXBusinessException answers BusinessException and any other exception
                // Fail; MWActionCode carries the number of CubeResultType.Exception either way.
                responseParameter.Success = ex is SOLRANEXBusinessException ? SuccessEnum.BusinessException : SuccessEnum.Fail;
                responseParameter.MWActionCode = Convert.ToString((int)CubeResultType.Exception);
                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out communicationLogId);
                // The communication log is saved first so the exception can be logged against its
                // id; where LogException returns no positive id, the message is the bare exception
                // text.
                long exceptionId = LogManager.LogException(ex, communicationLogId);
                // Set after InternalResponse was serialized, so the stored response holds no
                // ticket.
                responseParameter.MWMessage = exceptionId > 0 ? string.Format(MwServerConstants.ErrorTicketFormat, exceptionId) + ":" + ex.Message : ex.Message;
            }
        }

        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            return new CommunicationLog
            {
                RequestDateTime = request.DateTimeLocalTrxn,
                MerchantRefId = RequestMerchant?.MerchantRefId,
                TerminalNodeId = RequestTerminal?.NodeId
            };
        }

        private void CheckTerminalRequest(T requestParameter)
        {
            var missing = new List<string>();
            // Every missing field is gathered, so one error names them all, joined with commas.
            if (string.IsNullOrWhiteSpace(requestParameter.CardAcceptorIDcode))
                missing.Add(MwServerConstants.CardAcceptorIDcode);
            if (string.IsNullOrWhiteSpace(requestParameter.CardAcceptorTerminalID))
                missing.Add(MwServerConstants.CardAcceptorTerminalID);
            if (string.IsNullOrWhiteSpace(requestParameter.DateTimeLocalTrxn))
                missing.Add(MwServerConstants.DateTimeLocalTrxn);
            bool secureHashEnabled = SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled);
            // While SecureHashEnabled is off, the hash is neither required nor checked.
            if (secureHashEnabled && string.IsNullOrWhiteSpace(requestParameter.SecureHash))
                missing.Add(MwServerConstants.SecureHash);
            if (missing.Count > 0)
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, string.Join(",", missing)));

            if (secureHashEnabled)
            {
                var secured = SecuredFields(requestParameter);
                // The three common fields are written after the operation's own fields, so they
                // win over any same-named entry from SecuredFields.
                secured[MwServerConstants.CardAcceptorIDcode] = requestParameter.CardAcceptorIDcode;
                secured[MwServerConstants.CardAcceptorTerminalID] = requestParameter.CardAcceptorTerminalID;
                secured[MwServerConstants.DateTimeLocalTrxn] = requestParameter.DateTimeLocalTrxn;
                if (!SecureHashGenerator.ValidateRequestSecureHash(secured, MwServerConstants.TerminalSecretKey, requestParameter.SecureHash))
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            decimal merchantId, terminalId;
            // A merchant id that is not numeric is answered as an unknown merchant, the same as
            // one not stored; a deleted terminal likewise counts as missing.
            RequestMerchant = decimal.TryParse(requestParameter.CardAcceptorIDcode, out merchantId) ? MerchantDBHelper.GetMerchantByMerchantId(merchantId) : null;
            if (RequestMerchant == null)
                throw new SOLRANEXSystemException(MwServerConstants.MerchantNotExistsError);
            RequestTerminal = decimal.TryParse(requestParameter.CardAcceptorTerminalID, out terminalId) ? TerminalDBHelper.GetTerminalByTerminalId(terminalId) : null;
            if (RequestTerminal == null || RequestTerminal.IsDeleted)
                throw new SOLRANEXSystemException(MwServerConstants.TerminalNotExistsError);
            // A merchant and a terminal that both exist must also be linked through the terminal's
            // node.
            if (TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(RequestTerminal.NodeId, RequestMerchant.MerchantRefId) == null)
                throw new SOLRANEXSystemException(MwServerConstants.TerminalNotMerchant);
        }

        /// <summary>
        /// An outside service's answer, else ServerConnectionError where it gave none, or its message where it refused
        /// </summary>
        protected static TAnswer Answered<TAnswer>(TAnswer answer, bool success, string message)
        {
            // A missing answer is a connection error before success is looked at; a refusal
            // becomes a business error carrying the service's own message.
            if (answer == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            if (!success)
                throw new SOLRANEXBusinessException(message);
            return answer;
        }

        /// <summary>
        /// The terminal's stored transaction with the id, else TransactionNotFound
        /// </summary>
        protected Transaction GetTerminalTransaction(long systemReference)
        {
            // Ids of zero or below are not looked up, and a transaction of another terminal or
            // merchant is answered as not found, the same as a missing one.
            var transaction = systemReference > 0 ? TransactionDBHelper.GetTransaction(systemReference) : null;
            if (transaction == null || transaction.TerminalNodeId != RequestTerminal.NodeId || transaction.MerchantRefId != RequestMerchant.MerchantRefId)
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
            return transaction;
        }
    }
}
