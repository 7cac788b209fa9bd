/*
 * Starts the merchant authorization stage of a MoMoPay refund. It checks that the merchant is a
 * MoMoPay merchant and that the transaction exists in both the transaction log and the AMS
 * transactions. It then picks the MoMoPay host for the request's bank, asks it to generate an
 * authentication request for the account's mobile number, and converts the reply through the
 * host's message adapter. On success it stores a callback request row, queues a pending request
 * due five minutes later and records a successful stage, all keyed by one new Guid that is
 * returned as ReferenceId. Failures record a failed stage where reached, log the exchange and
 * rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Framework.Core;
using Common.Exceptions;
using Framework.Interfaces;
using Common.Message.CubeMessages;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Adapters;
using Common.Message.MoMoPayManagement;

namespace Framework.Core
{
    /// <summary>
    /// Binds the generic operation to its concrete request and response types.
    /// </summary>
    public class MoMoPayAuthorizeMerchantForRefund : MoMoPayAuthorizeMerchantForRefund<MoMoPayAuthorizeMerchantForRefundReq, MoMoPayAuthorizeMerchantForRefundRes>
    {

    }

    public class MoMoPayAuthorizeMerchantForRefund<T, R> : SOLRANEXOperationBase<T, R>
        where T : MoMoPayAuthorizeMerchantForRefundReq, new()
        where R : MoMoPayAuthorizeMerchantForRefundRes, new()
    {
        /// <summary>
        /// Receives the id of the communication log row saved by
        /// SaveCommunicationLogsAndExceptionLogs on either exit path.
        /// </summary>
        private long currCommunicationlogId;
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();

            try
            {
                // Serialized before the null check, so a request is captured for the log even when
                // validation fails.
                InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(requestParameter);

                // A null request throws into the catch block, whose logging relies on
                // FillCommunicationLogObj tolerating a null request.
                if (requestParameter == null)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }

                // Both conditions are required because the account id is read through .Value right
                // after.
                if (!requestParameter.Merchant.IsMoMoPay || !requestParameter.Merchant.MomoPayAccountId.HasValue)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidMomoPayData);
                }

                var momoPayAccount = SOLRANEX.DBHelper.MomoPayAccountDbHelper.GetMomoPayAccount(requestParameter.Merchant.MomoPayAccountId.Value);

                #region Check Trasactions
                // The transaction must be present in both stores; if either is missing the same
                // InvalidTransaction error is thrown.
                var transLog = SOLRANEX.DBHelper.TransactionDBHelper.GetTransaction(requestParameter.TransactionId);
                if (transLog == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
                }

                var amsTrans = SOLRANEX.DBHelper.AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.TransactionId);
                if (amsTrans == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
                }

                #endregion


                // The account's mobile number is the login value sent to the host and is stored on
                // every record below, so a blank one stops the flow.
                if (string.IsNullOrWhiteSpace(momoPayAccount.MomoPayMobileNumber))
                {
                    throw new SOLRANEXSystemException(MwServerConstants.UserName);
                }
                // Picks the first MOMOPay host whose BankId equals the request's BankId; with
                // several matches the list order decides.
                HostsCommunicator host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(s => s.MessageFormat == Common.Constants.MessageFormat.MOMOPay && (s.BankId == requestParameter.BankId));
                if (host == null)
                {
                    throw new SOLRANEXException(MwServerConstants.HostNotExist);
                }

                // The host's format and type ids are kept on the base operation next to the logged
                // exchange.
                MessageFormatId = (int)host.MessageFormat;
                MessageTypeId = (int)host.MessageType;

                // The adapter translates the raw host reply into the ExecuteTransactionRes that is
                // checked below.
                MessagesAdapter adapter = MessagesAdapter.CreateAdapter(host.MessageType, host.MessageFormat);

                #region Generate Auth Id
                // This Guid ties the flow together: it is the host's RequestReferenceId, the
                // callback row's IdGuid, the pending request key and the ReferenceId returned to
                // the caller.
                Guid ID = Guid.NewGuid();
                var configurations = new MOMOPayConfigurations
                {
                    TransactionType = Common.Constants.MOMOPayConstants.MOMOPayTransactionType.GenerateAuthenticationForCallBackRequest
                       ,
                    RequestReferenceId = ID.ToString(),
                    MerchantLoginValue = momoPayAccount.MomoPayMobileNumber
                        ,
                    BaseURL = requestParameter.BaseURL
                };

                var responseBase = new ExecuteTransactionRes();
                // ExternalRequest and ExternalResponse capture the raw host exchange for the
                // communication log.
                ExternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(configurations);
                var genAuthRes = host.SendMessage(null, configurations);
                ExternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(genAuthRes);

                adapter.ConvertFromExternalResponse(genAuthRes, responseBase);

                // Any action code other than MiGSConstants.SuccessActionCode, including one the
                // adapter left unset, counts as a failed authorization.
                if (responseBase?.ActionCode != MiGSConstants.SuccessActionCode)
                {
                    // The failed stage is saved before throwing, so the refund keeps a record even
                    // though the caller gets an exception; a null host message is stored as a
                    // fixed reason text.
                    SOLRANEX.DBHelper.MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(new Common.DbPropertyLayer.MomoPayRefundTxnDetails()
                    {
                        MasterTransactionId = requestParameter.MasterTransactionId,
                        TransactionId = requestParameter.TransactionId,
                        MerchantRefId = requestParameter.Merchant.MerchantRefId,
                        TerminalNodeId = requestParameter.Terminal.NodeId,
                        Stage = (int)Common.Constants.MoMoPayRefundStage.MerchantAuthorization,
                        Status = Common.Constants.MoMoPayStatus.Failure,
                        Reason = responseBase.Message == null ? "Empty response for authorizing" : responseBase.Message,
                        DateTime = DateTime.Now,
                        TransactionAmount = requestParameter.TransactionAmount,
                        TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                        TransactionLogisticFees = requestParameter.TransactionLogisticFees
                    });

                    // A host message, when present, becomes a business exception; otherwise a
                    // generic one is thrown, and both reach the catch block.
                    if (responseBase.Message != null)
                    {
                        throw new SOLRANEXBusinessException(responseBase.Message);
                    }
                    else
                    {
                        throw new SOLRANEXException("Error");
                    }
                }

                // Saved with status RequestInitiated; the callback operations in this document act
                // on a callback row only while it has that status. AuthReqId holds the reference
                // the adapter returned.
                SOLRANEX.DBHelper.MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(new Common.DbPropertyLayer.MomoPayCallBackRequest()
                {
                    IdGuid = ID,
                    CallBackType = MoMoPayConstants.GenerateAuthenticationForCallBackRequest,
                    CallBackStatus = MoMoPayConstants.RequestInitiated,
                    MobileNumber = momoPayAccount.MomoPayMobileNumber,
                    TransactionId = requestParameter.TransactionId,
                    TransactionAmount = requestParameter.TransactionAmount,
                    TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                    TransactionLogisticFees = requestParameter.TransactionLogisticFees,
                    HostRefId = host.HostRefId,
                    MerchantRefId = requestParameter.Merchant.MerchantRefId,
                    AuthReqId = responseBase.UniqueReferenceNumber,
                    TerminalNodeId = requestParameter.Terminal.NodeId,
                    MasterTransactionId = requestParameter.MasterTransactionId,
                    BaseURL = requestParameter.BaseURL
                });

                // Queues the same request in memory with a run time five minutes from now; it
                // stores HostID, whereas the database row stores HostRefId.
                MoMoPayCallBackManager.PendingRequests.TryAdd(ID, new PendingRequest()
                {
                    RunTime = DateTime.Now.AddMinutes(5),
                    CallBackType = MoMoPayConstants.GenerateAuthenticationForCallBackRequest,
                    AuthReqId = responseBase.UniqueReferenceNumber,
                    MobileNumber = momoPayAccount.MomoPayMobileNumber,
                    HostId = host.HostID,
                    TransactionId = requestParameter.TransactionId,
                    TransactionAmount = requestParameter.TransactionAmount,
                    MerchantRefId = requestParameter.Merchant.MerchantRefId,
                    TerminalNodeId = requestParameter.Terminal.NodeId,
                    CallBackStatus = MoMoPayConstants.RequestInitiated,
                    MasterTransactionId = requestParameter.MasterTransactionId,
                    TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                    BaseURL = requestParameter.BaseURL,
                    TransactionLogisticFees = requestParameter.TransactionLogisticFees
                });

                // Written only after the callback row and pending entry exist, and marks the
                // merchant authorization stage as successful.
                SOLRANEX.DBHelper.MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(new Common.DbPropertyLayer.MomoPayRefundTxnDetails()
                {
                    MasterTransactionId = requestParameter.MasterTransactionId,
                    TransactionId = requestParameter.TransactionId,
                    MerchantRefId = requestParameter.Merchant.MerchantRefId,
                    TerminalNodeId = requestParameter.Terminal.NodeId,
                    Stage = (int)Common.Constants.MoMoPayRefundStage.MerchantAuthorization,
                    Status = Common.Constants.MoMoPayStatus.Success,
                    DateTime = DateTime.Now,
                    TransactionAmount = requestParameter.TransactionAmount,
                    TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                    TransactionLogisticFees = requestParameter.TransactionLogisticFees
                });

                // Sucess and ReferenceId are set only on this path; after a failure the logged
                // response keeps their defaults.
                response.Sucess = true;
                response.ReferenceId = ID.ToString();

                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(response);

                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationlogId);
                #endregion
                return response;
            }
            catch (Exception exp)
            {
                // The exception is recorded before logging so the same save stores it, and the
                // bare throw keeps the original stack trace.
                ListExceptionDetails.Add(new ExceptionDetails(exp));
                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(response);

                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationlogId);
                throw;
            }
        }
        /// <summary>
        /// Every access is null-conditional, so the catch block can still build a log row when the
        /// request, its Merchant or its Terminal is null.
        /// </summary>
        public override Common.DbPropertyLayer.CommunicationLog FillCommunicationLogObj(T request)
        {
            return new Common.DbPropertyLayer.CommunicationLog
            {
                MerchantRefId = request?.Merchant?.MerchantRefId,
                TerminalNodeId = request?.Terminal?.NodeId,
                RequestDateTime = DateTime.Now.ToString(),
                TransactionLogId = request?.TransactionId,
            };
        }
    }
}
