/*
 * Performs a MoMo Pay refund in two calls to the same host: it fetches an OAuth access token, then
 * submits a refund request that carries that token. ExecuteOperation acts only when the stored
 * callback request is still at Init. It moves that record to TokenFetched once a token arrives. On
 * an accepted refund it stores a new Init callback record and adds an in-memory pending entry,
 * both keyed by a fresh GUID, so the refund can be followed up later. Each outcome is saved as a
 * refund-details row with a stage and status, and every path, returning or throwing, ends by
 * writing a communication log built by FillCommunicationLogObj.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using SOLRANEX.Utilities.Security;
using System;
using System.Linq;

namespace Framework.Core
{
    /// <summary>
    /// Fixes the generic service to MomoPayGetTokenAndRefundReq and MomoPayGetTokenAndRefundRes so
    /// it can be created without type arguments; it adds no behavior.
    /// </summary>
    public class MomoPayGetTokenAndRefundService : MomoPayGetTokenAndRefundService<MomoPayGetTokenAndRefundReq, MomoPayGetTokenAndRefundRes>
    {
        public MomoPayGetTokenAndRefundService() : base() { }

    }

    /// <summary>
    /// The new() constraints let ExecuteOperation create an empty response R up front; that empty
    /// object is what gets returned and logged, since none of its fields is set here.
    /// </summary>
    public class MomoPayGetTokenAndRefundService<T, R> : SOLRANEXOperationBase<T, R> where T : MomoPayGetTokenAndRefundReq, new() where R : MomoPayGetTokenAndRefundRes, new()
    {
        /// <summary>
        /// Receives the log id from each SaveCommunicationLogsAndExceptionLogs call through its out
        /// parameter.
        /// </summary>
        private long currCommunicationLogId;

        /// <summary>
        /// Returns the empty R on every path that does not throw: a missing callback record, one no
        /// longer at Init, an unknown host, or a null token response. Token or refund failures
        /// after a token response throw SOLRANEXSystemException.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            R executeOperationResult = new R();

            try
            {
                // Serialized first so the communication log has the request even if a later step
                // throws.
                this.InternalRequest = JsonConvert.SerializeObject(requestParameter);

                // Id selects the stored callback request whose status gates the whole operation.
                MomoPayCallBackRequest momoPayCallBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.Id);

                // The Init check lets the operation run once per callback record: after a token is
                // fetched the status becomes TokenFetched, so a repeat call with the same Id skips
                // straight to logging.
                if (momoPayCallBackRequest != null && momoPayCallBackRequest.CallBackStatus == (int)MoMoPayConstants.CallBackStatusType.Init)
                {
                    // An unknown HostId skips the whole refund without an error; only the
                    // communication log is written.
                    HostsCommunicatorWithVariables hostsCommunicatorWithVariables = MWServer.Instance.HostsFactory.GetHost(requestParameter.HostId);

                    if (hostsCommunicatorWithVariables != null)
                    {
                        this.MessageFormatId = (int)hostsCommunicatorWithVariables.MessageFormat;
                        this.MessageTypeId = (int)hostsCommunicatorWithVariables.MessageType;

                        // The token request identifies the merchant by the request's MobileNumber
                        // and carries AuthReqId as the auth reference; the same BaseURL is reused
                        // for the refund call.
                        MOMOPayConfigurations token = new MOMOPayConfigurations()
                        {
                            TransactionType = MOMOPayConstants.MOMOPayTransactionType.GetToken,
                            MerchantLoginValue = requestParameter.MobileNumber,
                            BcAuthRefId = requestParameter.AuthReqId,
                            BaseURL = requestParameter.BaseURL
                        };

                        this.ExternalRequest = JsonConvert.SerializeObject(token);

                        // No message body is sent for the token call; the configuration alone
                        // describes it.
                        ExternalResponseBase externalResponseBase = hostsCommunicatorWithVariables.SendMessage(null, token);

                        this.ExternalResponse = JsonConvert.SerializeObject(externalResponseBase);

                        if (externalResponseBase != null)
                        {
                            // A response of another subtype would throw InvalidCastException here,
                            // which the catch block logs and rethrows.
                            MOMOPayExternalRes momoPayExternalRes = (MOMOPayExternalRes)externalResponseBase;

                            // A missing MasterTransactionId becomes 0; the loaded transaction
                            // supplies the currency and the payee mobile number used for the
                            // refund.
                            TransactionData masterTransaction = TransactionDBHelper.GetTransaction(requestParameter.MasterTransactionId.GetValueOrDefault());
                            // The token call counts as successful only with HTTP 200 and a
                            // non-blank body; anything else is recorded as a declined
                            // CallBackVerification row and thrown.
                            if (momoPayExternalRes != null && momoPayExternalRes.ResponseCode == System.Net.HttpStatusCode.OK && !string.IsNullOrWhiteSpace(momoPayExternalRes.ResponseStr))
                            {
                                // The token body is read as an OAuth token response; only its
                                // access_token is used.
                                oAuthTokenRes oAuthTokenRes = JsonConvert.DeserializeObject<oAuthTokenRes>((momoPayExternalRes)?.ResponseStr);

                                if (oAuthTokenRes != null && !string.IsNullOrWhiteSpace(oAuthTokenRes.access_token))
                                {
                                    //Save callback request status
                                    momoPayCallBackRequest.CallBackStatus = (int)MoMoPayConstants.CallBackStatusType.TokenFetched;
                                    // The status is saved before the refund is attempted, so a
                                    // refund failure after this point still leaves the record at
                                    // TokenFetched and the Init check blocks a rerun.
                                    MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);
                                    //Refund;
                                    Guid RequestReferenceId = Guid.NewGuid();

                                    // The merchant is loaded only to send its MerchantRefId as a
                                    // string in the refund configuration.
                                    Merchant merchant  = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId.GetValueOrDefault());
                                    // RequestReferenceId ties the refund together: it is sent to
                                    // the host as the refund reference and reused as the IdGuid of
                                    // the new callback record and as the PendingRequests key.
                                    MOMOPayConfigurations refund = new MOMOPayConfigurations()
                                    {
                                        TransactionType = MOMOPayConstants.MOMOPayTransactionType.RefundRequest,
                                        RequestReferenceId = RequestReferenceId.ToString(),
                                        MerchantToken = oAuthTokenRes?.access_token,
                                        MerchantRefId = merchant.MerchantRefId.ToString(),
                                        BaseURL = requestParameter.BaseURL

                                    };
                                    //get decimal fraction by currency id
                                    int decimalFraction = CurrencyManagement.GetDecimalFraction(masterTransaction.CurrencyId);
                                  
                                    //convert amount from allPay amount format to actual amount format using function ConvertFromPiaster
                                    decimal actualAmount = AmountConverter.ConvertFromPiaster(
                                    requestParameter.TransactionAmount + requestParameter.TransactionDeliveryAmount.GetValueOrDefault() + requestParameter.TransactionLogisticFees
                                    , decimalFraction);

                                    // The refund total is TransactionAmount plus the delivery
                                    // amount (0 when null) plus logistic fees, e.g. 1000 + 200 +
                                    // 50 = 1250 in stored units, converted using the currency's
                                    // decimal fraction. currency is the Describtion of the cached
                                    // currency matching the master transaction, or null if none
                                    // matches. The payee is the master transaction's mobile typed
                                    // as MSISDN, and externalId is this refund's TransactionId.
                                    MomoPayRefundReq momoPayRefundReq = new MomoPayRefundReq()
                                    {
                                        amount = AmountConverter.ToString(
                                        //Convert the amount to integer in the cents after shifting the decimal point by using function ToString
                                        actualAmount),
                                        currency = CacheManager.Instance.CurrencyList
                                                 .FirstOrDefault(s => s.Id == masterTransaction.CurrencyId)?.Describtion,
                                        payee = new Payer()
                                        {
                                            partyId = masterTransaction.Mobile,
                                            partyIdType = "MSISDN"
                                        },
                                        externalId = requestParameter.TransactionId.ToString(),
                                        payeeNote = actualAmount.ToString(),
                                        payerMessage = String.Format("Refund for transaction id {0} with amount {1} " ,requestParameter.TransactionId, actualAmount.ToString())
                                    };


                                    // The refund body and its response go into the Additional
                                    // fields, so they are logged beside the token exchange held in
                                    // ExternalRequest and ExternalResponse rather than replacing
                                    // it.
                                    this.AdditionalExternalRequest = JsonConvert.SerializeObject(momoPayRefundReq);

                                    // Unlike the token call, this sends the refund body together
                                    // with the refund configuration.
                                    ExternalResponseBase externalResponse = hostsCommunicatorWithVariables.SendMessage(momoPayRefundReq, refund);

                                    this.AdditionalExternalResponse = JsonConvert.SerializeObject(externalResponse);



                                    // Only HTTP 202 Accepted counts as an accepted refund; a null
                                    // response or any other code, including 200, records a
                                    // declined row at the TokenGen stage with the host's body as
                                    // the reason, then throws.
                                    if (externalResponse == null || ((MOMOPayExternalRes)externalResponse).ResponseCode != System.Net.HttpStatusCode.Accepted)
                                    {
                                        MomoPayRefundTxnDetails momoPayRefundTxnDetails = new MomoPayRefundTxnDetails()
                                        {
                                            MasterTransactionId = requestParameter.MasterTransactionId,
                                            TransactionId = requestParameter.TransactionId,
                                            MerchantRefId = requestParameter.MerchantRefId.GetValueOrDefault(),
                                            TerminalNodeId = requestParameter.TerminalNodeId,
                                            Stage = (short?)MoMoPayConstants.MoMoRefundStageType.TokenGen,
                                            Status = (short?)MoMoPayConstants.MoMoRefundStatusType.Declined,
                                            Reason = externalResponse == null ? "Empty response for refund" : ((MOMOPayExternalRes)externalResponse).ResponseStr,
                                            DateTime = DateTime.Now,
                                            TransactionAmount = requestParameter.TransactionAmount,
                                            TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                                            TransactionLogisticFees = requestParameter.TransactionLogisticFees
                                        };

                                        // Saved before the throw, so the declined row exists even
                                        // though the operation then fails.
                                        MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(momoPayRefundTxnDetails);

                                        throw new SOLRANEXSystemException(string.Format(MwServerConstants.MomoPayRefundError));
                                    }
                                    else
                                    {
                                        // The accepted refund is tracked in two ways: a new Refund
                                        // callback record at Init is saved, and a PendingRequest
                                        // with the same GUID, host, amounts and API credentials is
                                        // added to MoMoPayCallBackManager.PendingRequests with a
                                        // RunTime five minutes ahead, whatever ManualCheckStatus
                                        // holds. RequestStr takes ExternalRequest, which here
                                        // still holds the serialized token request.
                                        momoPayExternalRes = (MOMOPayExternalRes)externalResponse;

                                        //Save CallBackRequest Pending status;
                                        MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(new MomoPayCallBackRequest()
                                        {
                                            IdGuid = RequestReferenceId,
                                            CallBackType = (int)MoMoPayConstants.MoMoCallBackType.Refund,
                                            CallBackStatus = (int)MoMoPayConstants.CallBackStatusType.Init,
                                            MerchantRefId = requestParameter.MerchantRefId,
                                            RequestStr = ExternalRequest,
                                            TerminalNodeId = requestParameter.TerminalNodeId,
                                            MobileNumber = masterTransaction.Mobile,
                                            TransactionId = requestParameter.TransactionId,
                                            HostRefId = hostsCommunicatorWithVariables.HostRefId,
                                            TransactionAmount = requestParameter.TransactionAmount,
                                            MasterTransactionId = requestParameter.MasterTransactionId,
                                            TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                                            BaseURL = requestParameter.BaseURL,
                                            MomoPayApiUser = hostsCommunicatorWithVariables.APIUserId,
                                            MomoPayApiPassword = hostsCommunicatorWithVariables.APIUserPassword,
                                            TransactionLogisticFees = requestParameter.TransactionLogisticFees
                                        });
                                        //Save pending
                                        MoMoPayCallBackManager.PendingRequests.TryAdd(RequestReferenceId, new PendingRequest()
                                        {
                                            RunTime = !hostsCommunicatorWithVariables.ManualCheckStatus ? DateTime.Now.AddMinutes(5) :
                                                                    DateTime.Now.AddMinutes(5),
                                            MasterTransactionId = requestParameter.MasterTransactionId,
                                            CallBackType = (int)MoMoPayConstants.MoMoCallBackType.Refund,
                                            MobileNumber = masterTransaction.Mobile,
                                            HostId = hostsCommunicatorWithVariables.HostID,
                                            TransactionId = requestParameter.TransactionId,
                                            TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                                            MerchantRefId = requestParameter.MerchantRefId,
                                            TerminalNodeId = requestParameter.TerminalNodeId,
                                            TransactionAmount = requestParameter.TransactionAmount,
                                            CallBackStatus = (int)MoMoPayConstants.CallBackStatusType.Init,
                                            BaseURL = requestParameter.BaseURL,
                                            MomoPayApiUser = hostsCommunicatorWithVariables.APIUserId,
                                            MomoPayApiPassword = hostsCommunicatorWithVariables.APIUserPassword,
                                            TransactionLogisticFees = requestParameter.TransactionLogisticFees
                                        });

                                        // Records the successful refund submission; the stage
                                        // stays TokenGen, the same stage used when the refund call
                                        // is declined.
                                        MomoPayRefundTxnDetails momoPayRefundTxnDetails = new MomoPayRefundTxnDetails()
                                        {
                                            MasterTransactionId = requestParameter.MasterTransactionId,
                                            TransactionId = requestParameter.TransactionId,
                                            MerchantRefId = requestParameter.MerchantRefId.GetValueOrDefault(),
                                            TerminalNodeId = requestParameter.TerminalNodeId,
                                            Stage = (short?)MoMoPayConstants.MoMoRefundStageType.TokenGen,
                                            Status = (short?)MoMoPayConstants.MoMoRefundStatusType.Success,
                                            DateTime = DateTime.Now,
                                            TransactionAmount = requestParameter.TransactionAmount,
                                            TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                                            TransactionLogisticFees = requestParameter.TransactionLogisticFees
                                        };
                                        MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(momoPayRefundTxnDetails);



                                    }


                                }
                                else
                                {
                                    // A 200 token response without an access_token is declined
                                    // with a fixed reason before throwing.
                                    SaveGetTokenDeclined(requestParameter, "Empty access token for get token");
                                    throw new SOLRANEXSystemException(string.Format(MwServerConstants.MomoPayRefundError));
                                }
                            }
                            else
                            {
                                // The reason is the host's body, or a fixed text when the response
                                // is missing or blank.
                                SaveGetTokenDeclined(requestParameter, momoPayExternalRes == null || string.IsNullOrWhiteSpace(momoPayExternalRes.ResponseStr) ? "Empty response for get token" : momoPayExternalRes.ResponseStr);
                                throw new SOLRANEXSystemException(string.Format(MwServerConstants.MomoPayRefundError));
                            }

                        }
                        else
                        {
                            // Reached when the token call returns null: the decline is recorded at
                            // the CallBackVerification stage, but nothing is thrown, so control
                            // falls through to logging and the empty result is returned.
                            MomoPayRefundTxnDetails momoPayRefundTxnDetails = new MomoPayRefundTxnDetails()
                            {
                                MasterTransactionId = requestParameter.MasterTransactionId,
                                TransactionId = requestParameter.TransactionId,
                                MerchantRefId = requestParameter.MerchantRefId.GetValueOrDefault(),
                                TerminalNodeId = requestParameter.TerminalNodeId,
                                Stage = (short?)MoMoPayConstants.MoMoRefundStageType.CallBackVerification,
                                Status = (short?)MoMoPayConstants.MoMoRefundStatusType.Declined,
                                Reason = externalResponseBase == null ? "Empty response for get token" : ((MOMOPayExternalRes)externalResponseBase).ResponseStr,
                                DateTime = DateTime.Now,
                                TransactionAmount = requestParameter.TransactionAmount,
                                TransactionLogisticFees = requestParameter.TransactionLogisticFees,
                                TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                            };
                            MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(momoPayRefundTxnDetails);
                        }

                    }



                }

                // The logged response is the empty R created at the start.
                this.InternalResponse = JsonConvert.SerializeObject(executeOperationResult);

                CommunicationLog communicationLog = this.FillCommunicationLogObj(requestParameter);
                this.SaveCommunicationLogsAndExceptionLogs(communicationLog, out this.currCommunicationLogId);

                return executeOperationResult;

            }
            catch (Exception e)
            {
                this.InternalResponse = JsonConvert.SerializeObject(executeOperationResult);

                // The exception is added to ListExceptionDetails before the log is built so
                // SaveCommunicationLogsAndExceptionLogs writes it with the communication log;
                // throw; then rethrows it with its original stack trace.
                this.ListExceptionDetails.Add(new ExceptionDetails(e));

                CommunicationLog communicationLog = this.FillCommunicationLogObj(requestParameter);
                this.SaveCommunicationLogsAndExceptionLogs(communicationLog, out this.currCommunicationLogId);

                throw;
            }
        }

        /// <summary>
        /// Writes the declined refund-details row used by both token-failure paths, at the
        /// CallBackVerification stage with the given reason.
        /// </summary>
        private void SaveGetTokenDeclined(T requestParameter, string reason)
        {
            MomoPayRefundTxnDetails momoPayRefundTxnDetails = new MomoPayRefundTxnDetails()
            {
                MasterTransactionId = requestParameter.MasterTransactionId,
                TransactionId = requestParameter.TransactionId,
                MerchantRefId = requestParameter.MerchantRefId.GetValueOrDefault(),
                TerminalNodeId = requestParameter.TerminalNodeId,
                Stage = (short?)MoMoPayConstants.MoMoRefundStageType.CallBackVerification,
                Status = (short?)MoMoPayConstants.MoMoRefundStatusType.Declined,
                Reason = reason,
                DateTime = DateTime.Now,
                TransactionAmount = requestParameter.TransactionAmount,
                TransactionLogisticFees = requestParameter.TransactionLogisticFees,
                TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
            };
            MomoPayRefundTxnDetailsDbHelper.SaveMomoPayRefundTxnDetails(momoPayRefundTxnDetails);
        }

        /// <summary>
        /// Both lookups run on every log write, including from the catch block, so an exception
        /// from them or from int.Parse would escape in place of the original error.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            Merchant merchant = MerchantDBHelper.GetMerchant(request.MerchantRefId.GetValueOrDefault());

            // The terminal id goes through its string form into int.Parse, which throws unless
            // that text is a whole number within int range.
            Terminal terminal = TerminalDBHelper.GetTerminal(int.Parse(request.TerminalNodeId.ToString()));

            // A merchant or terminal that is not found leaves its field null; TransactionLogId
            // links the log to the master transaction, and the timestamp uses DateTime.Now in the
            // current culture's default string format.
            CommunicationLog communicationLog = new CommunicationLog
            {
                RequestDateTime = DateTime.Now.ToString(),
                MerchantRefId = merchant?.MerchantRefId,
                TerminalNodeId = terminal?.NodeId,
                TransactionLogId = request.MasterTransactionId,
            };
            return communicationLog;
        }
    }
}
