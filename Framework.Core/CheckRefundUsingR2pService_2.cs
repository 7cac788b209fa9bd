/*
 * Polls the status of a stored MoMo request-to-pay and, once the payer has paid, records a local
 * sale and starts a transfer back to the payer's mobile number. ExecuteOperation loads the
 * callback row by reference id and continues only for an OVA-to-merchant transfer still waiting
 * for its callback. It then queries the host and takes one of three paths: on SUCCESSFUL it stores
 * a transaction through StoreRefundTransaction, sends a Transfer and registers a RefundTransfer
 * callback; on a definite failure it closes the callback and notifies the merchant; otherwise it
 * schedules another check. Request and response payloads are kept in the base class properties so
 * the communication logs can record them.
 */
using Framework.Core;
using Framework.Interfaces;
using Common.Message.MoMoPayManagement;

using Common.Constants;

using Common.Exceptions;
using Common.Message;
using Common.DbPropertyLayer;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Framework.Interfaces.Tokenization;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

using System;
using System.Net;

using System.Linq;
using System.Collections.Generic;
using Framework.Definitions.Transform;
using Merchant = Common.DbPropertyLayer.Merchant;
using Terminal = Common.DbPropertyLayer.Terminal;

namespace Framework.Core
{
    public class CheckRefundUsingR2pService<T, R> : SOLRANEXOperationBase<T, R>
            where T : CheckRefundUsingR2pReq, new()
            where R : CheckRefundUsingR2pRes, new()
    {
        /// <summary>
        /// Receives the id from SaveCommunicationLogsAndExceptionLogs; the value is not read
        /// anywhere in this class.
        /// </summary>
        private long currCommunicationLogId;
        /// <summary>
        /// When the callback row is missing, has another type or status, or the host is not found,
        /// a new R is returned with its defaults and no log is saved.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            R transformResponse = new R();
            try
            {
                // The request is serialized first so that a log written from the catch block still
                // carries it.
                InternalRequest = JsonConvert.SerializeObject(requestParameter);

                MomoPayCallBackRequest momoPayCallBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);
                // Only rows of type OVAToMerchantTransfer in WaitForCallback status proceed, so a
                // row that an earlier run has already moved to another status is skipped.
                if (momoPayCallBackRequest != null && momoPayCallBackRequest.CallBackType == (int)MomoPayCallBackType.OVAToMerchantTransfer && momoPayCallBackRequest.CallBackStatus == (int)MomoPayCallBackStatus.WaitForCallback)
                {

                    HostsCommunicatorWithVariables host = MWServer.Instance.HostsFactory.GetHost(requestParameter.HostId);
                    if (host != null)
                    {
                        // The status query sends the callback reference id as a string, with no
                        // message body.
                        MOMOPayConfigurations adittion = new MOMOPayConfigurations { TransactionType = MOMOPayConstants.MOMOPayTransactionType.GetR2PStatus, RequestReferenceId = requestParameter.ReferenceId.ToString() };
                        // ExternalRequest keeps this serialized status-query configuration, and
                        // the RefundTransfer row created later reuses it as its RequestStr.
                        ExternalRequest = JsonConvert.SerializeObject(adittion);
                        ExternalResponseBase externalResponse = host.SendMessage(null, adittion);
                        ExternalResponse = JsonConvert.SerializeObject(externalResponse);
                        MOMOPayExternalRes momoPayExternalRes = null;
                        GetR2PStatusRes res = null;
                        if (externalResponse != null)
                        {
                            // The cast is direct, so a non-null response of another type throws
                            // here and is handled by the outer catch.
                            momoPayExternalRes = (MOMOPayExternalRes)externalResponse;
                            // The body is parsed only when ResponseStr has content; otherwise res
                            // stays null, which counts as not successful below.
                            if (momoPayExternalRes != null && !string.IsNullOrWhiteSpace(momoPayExternalRes.ResponseStr))
                                res = JsonConvert.DeserializeObject<GetR2PStatusRes>(momoPayExternalRes.ResponseStr);
                        }
                        // Success needs every part: a response, HTTP 200, a body, and a parsed
                        // status equal to "SUCCESSFUL".
                        if (externalResponse != null && momoPayExternalRes != null && momoPayExternalRes.ResponseStr != null && momoPayExternalRes.ResponseCode == System.Net.HttpStatusCode.OK && res != null && res.status == "SUCCESSFUL")
                        {
                            momoPayCallBackRequest.CallBackStatus = (int)MomoPayCallBackStatus.CallbackRequest;
                            momoPayCallBackRequest.ResponseStr = momoPayExternalRes?.ResponseStr;
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);
                            Common.DbPropertyLayer.TransactionData originalTransaction = null;
                            Merchant merchant = null;
                            // Any failure while recording the local transaction is only added to
                            // ListExceptionDetails, and the transfer still goes ahead.
                            try
                            {
                                // Null ids become 0 through GetValueOrDefault, so the lookups run
                                // with id 0 instead of being skipped.
                                merchant = MerchantDBHelper.GetMerchant((long)momoPayCallBackRequest.MerchantRefId.GetValueOrDefault(), false);
                                Terminal terminal = TerminalDBHelper.GetTerminal((int)momoPayCallBackRequest.TerminalNodeId.GetValueOrDefault());
                                originalTransaction = TransactionDBHelper.GetTransaction(momoPayCallBackRequest.MasterTransactionId.GetValueOrDefault());
                                if (merchant != null && terminal != null && originalTransaction != null)
                                {
                                    // The local transaction takes its amount and host from the
                                    // callback row, and its currency and URN from the original
                                    // transaction.
                                    StoreRefundTransaction(merchant, terminal, (decimal)momoPayCallBackRequest.TransactionAmount, momoPayCallBackRequest.HostRefId, originalTransaction.CurrencyId.GetValueOrDefault(), originalTransaction.URN);
                                }
                            }
                            catch (Exception refundEx)
                            {
                                ListExceptionDetails.Add(new ExceptionDetails(refundEx, null));
                            }

                            // This one GUID is the transfer's reference id, the IdGuid of the new
                            // callback row and the key in PendingRequests, which links the later
                            // callback to both.
                            Guid transferReferenceId = Guid.NewGuid();
                            adittion = new MOMOPayConfigurations { TransactionType = MOMOPayConstants.MOMOPayTransactionType.Transfer, RequestReferenceId = transferReferenceId.ToString() };
                            // The transfer is built from the master transaction named in the
                            // request, not from the transaction looked up through the callback
                            // row.
                            Common.DbPropertyLayer.TransactionData masterTransaction = TransactionDBHelper.GetTransaction(requestParameter.MasterTransactionId);
                            Currency currency = CacheManager.Instance.CurrencyList.FirstOrDefault(x => x.Id == masterTransaction.CurrencyId);
                            // The request amount is in minor units and is converted using the
                            // currency's DecimalPlace; a currency missing from the cache throws
                            // here and reaches the outer catch.
                            decimal refundAmount = AmountConverter.ConvertFromPiaster((decimal)requestParameter.TransactionAmount, currency.DecimalPlace);
                            // The payer is repaid by MSISDN using the master transaction's mobile
                            // number, and the master transaction id is the external id.
                            TransferReq transferReq = new TransferReq
                            {
                                amount = AmountConverter.ToString(refundAmount),
                                currency = currency != null ? currency.Describtion : null,
                                externalId = masterTransaction.ID.ToString(),
                                payee = new Payer { partyId = masterTransaction.Mobile, partyIdType = "MSISDN" },
                                payeeNote = refundAmount.ToString(),
                                payerMessage = string.Format("Transfer for transaction id {0} with total amount {1} and net amount {2}  original trx ID {3}  URN {4}", masterTransaction.ID, refundAmount, refundAmount.ToString(), originalTransaction?.ExternalReceiptNo, originalTransaction?.URN)
                            };
                            // payeeNote is replaced with the payer message, so both fields carry
                            // the same text.
                            transferReq.payeeNote = transferReq.payerMessage;
                            AdditionalExternalRequest = JsonConvert.SerializeObject(transferReq);
                            ExternalResponseBase transferResponse = host.SendMessage(transferReq, adittion);
                            AdditionalExternalResponse = JsonConvert.SerializeObject(transferResponse);
                            MOMOPayExternalRes transferExternalRes = (MOMOPayExternalRes)transferResponse;
                            // Only HTTP 202 Accepted counts as a started transfer; anything else
                            // throws, so no RefundTransfer row or pending entry is created.
                            if (transferExternalRes == null || transferExternalRes.ResponseCode != System.Net.HttpStatusCode.Accepted)
                            {
                                throw new SOLRANEXException(MwServerConstants.ErrorInReadingMessageFromServer);
                            }

                            // A new callback row in WaitForCallback status tracks the transfer,
                            // keyed by the new GUID and carrying the original row's
                            // MerchantReference.
                            MomoPayCallBackRequest transferCallBackRequest = new MomoPayCallBackRequest
                            {
                                IdGuid = transferReferenceId,
                                CallBackType = (int)MomoPayCallBackType.RefundTransfer,
                                CallBackStatus = (int)MomoPayCallBackStatus.WaitForCallback,
                                MerchantRefId = masterTransaction.MerchantRefId,
                                RequestStr = ExternalRequest,
                                TerminalNodeId = masterTransaction.TerminalNodeId,
                                MobileNumber = masterTransaction.Mobile,
                                TransactionId = requestParameter.TransactionId,
                                HostRefId = host.HostRefId,
                                TransactionAmount = requestParameter.TransactionAmount,
                                MasterTransactionId = masterTransaction.ID,
                                MerchantReference = momoPayCallBackRequest.MerchantReference
                            };
                            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(transferCallBackRequest);
                            // The in-memory entry is scheduled ten minutes ahead; TryAdd's result
                            // is ignored, so an existing key would leave the map unchanged.
                            MoMoPayCallBackManager.PendingRequests.TryAdd(transferReferenceId, new PendingRequest
                            {
                                RunTime = DateTime.Now.AddMinutes(10),
                                CallBackType = (int)MomoPayCallBackType.RefundTransfer,
                                CallBackStatus = (int)MomoPayCallBackStatus.WaitForCallback,
                                MerchantRefId = masterTransaction.MerchantRefId,
                                TerminalNodeId = masterTransaction.TerminalNodeId,
                                MobileNumber = masterTransaction.Mobile,
                                TransactionId = requestParameter.TransactionId,
                                HostId = host.HostID,
                                TransactionAmount = requestParameter.TransactionAmount,
                                MasterTransactionId = masterTransaction.ID,
                                MerchantReference = momoPayCallBackRequest.MerchantReference
                            });
                            // Once the transfer is accepted, it is recorded as Transferred and
                            // settled; BankId falls back to 0 when the merchant lookup failed or
                            // threw.
                            MomoPayTransferAfterDeliveryStatus transferStatus = new MomoPayTransferAfterDeliveryStatus
                            {
                                CurrencyId = (int)currency.Id,
                                IsSettled = true,
                                MerchantRefId = requestParameter.MerchantRefId,
                                TransactionId = requestParameter.TransactionId,
                                Status = MomoPayTransferAfterDeliveryStatusEum.Transferred,
                                TransferDateTime = DateTime.Now,
                                RefundAmount = requestParameter.TransactionAmount,
                                BankId = (merchant?.BankId).GetValueOrDefault()
                            };
                            MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(transferStatus);
                            transformResponse.Success = Framework.Definitions.SuccessEnum.Success;
                            InternalResponse = JsonConvert.SerializeObject(transformResponse);
                            // The communication log on this path is saved only after the transfer
                            // and its records are stored.
                            CommunicationLog transferCommLog = FillCommunicationLogObj(requestParameter);
                            SaveCommunicationLogsAndExceptionLogs(transferCommLog, out currCommunicationLogId);
                        }
                        else
                        {
                            // On every non-success outcome the raw body is kept and IsProcessing
                            // is cleared before the outcome is classified.
                            momoPayCallBackRequest.ResponseStr = momoPayExternalRes?.ResponseStr;
                            momoPayCallBackRequest.IsProcessing = false;
                            // A definite failure is HTTP 500, 400 or 404, or HTTP 200 with status
                            // "FAILED". A null response, any other code, or a 200 with another or
                            // unparsed status falls through to the retry branch.
                            if (momoPayExternalRes != null && (momoPayExternalRes.ResponseCode == System.Net.HttpStatusCode.InternalServerError || momoPayExternalRes.ResponseCode == System.Net.HttpStatusCode.BadRequest || momoPayExternalRes.ResponseCode == System.Net.HttpStatusCode.NotFound || (momoPayExternalRes.ResponseCode == System.Net.HttpStatusCode.OK && res != null && res.status == "FAILED")))
                            {
                                momoPayCallBackRequest.CallBackStatus = (int)MomoPayCallBackStatus.CallbackReturned;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);
                                // Removing the entry from PendingRequests stops further polling
                                // for this reference.
                                MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out PendingRequest tmp);
                                Common.DbPropertyLayer.TransactionData masterTransaction = TransactionDBHelper.GetTransaction(requestParameter.MasterTransactionId);
                                if (masterTransaction != null)
                                {
                                    // The merchant is notified only when its channel has a notify
                                    // URL; a blank URL ends this path after the callback is saved.
                                    FetchMerchantChannelRes response = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq() { MerchantRefId = masterTransaction.MerchantRefId });
                                    if (!String.IsNullOrWhiteSpace(response.NotifyURL))
                                    {
                                        // The stored secret is decrypted with RC4DataEncryption
                                        // when present; otherwise the shared terminal key constant
                                        // is used.
                                        string notifyKey = !String.IsNullOrWhiteSpace(response.NotifySecretKey) ? RC4DataEncryption.DecryptData(response.NotifySecretKey) : MwServerConstants.TerminalSecretKey;
                                        // Sub-merchant and sub-terminal come from the request's
                                        // ids, and a null lookup leaves the matching Sub field
                                        // null.
                                        Merchant mer = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId);
                                        Terminal term = TerminalDBHelper.GetTerminal((int)requestParameter.TerminalNodeId);
                                        // The notice reports a purchase with status
                                        // CallbackReturned; amounts and references come from the
                                        // master transaction, and both timestamps are the current
                                        // time as yyyyMMddHHmmss.
                                        NotifyPaymentReq notifyPaymentReq = new NotifyPaymentReq
                                        {
                                            MerchantId = Math.Floor(masterTransaction.MerchantId.GetValueOrDefault()).ToString(),
                                            TerminalId = Math.Floor(masterTransaction.TerminalId).ToString(),
                                            DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss"),
                                            AuthorizationDateTime = DateTime.Now.ToString("yyyyMMddHHmmss"),
                                            Message = MomoPayCallBackStatus.CallbackReturned.ToString(),
                                            PaidThrough = TransactionChannel.Mwallet.ToString(),
                                            SystemReference = masterTransaction.ID.ToString(),
                                            NetworkReference = masterTransaction.ExternalReceiptNo,
                                            MerchantReference = masterTransaction.URN,
                                            Amount = masterTransaction.Amount.GetValueOrDefault().ToString(),
                                            Tip = masterTransaction.TipAmount.GetValueOrDefault().ToString(),
                                            Currency = masterTransaction.CurrencyId.ToString(),
                                            PayerAccount = masterTransaction.Mobile,
                                            Status = MomoPayCallBackStatus.CallbackReturned.ToString(),
                                            TxnType = TransactionTypeLookup.Purchase,
                                            SubMerchantId = mer?.MerchantId.ToString("0"),
                                            SubTerminalId = term?.TerminalId.ToString("0")
                                        };

                                        SendNotificationToMerchant.NotifiyWithTrails(notifyPaymentReq, response.NotifyURL, notifyKey, masterTransaction.MerchantRefId.GetValueOrDefault(), masterTransaction.TerminalNodeId, true);
                                    }
                                }
                            }
                            else
                            {
                                momoPayCallBackRequest.CallBackStatus = (int)MomoPayCallBackStatus.WaitForCallback;
                                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);
                                MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId, 10);
                            }
                            // Both the failure and retry branches report Success and return here
                            // without saving a communication log.
                            transformResponse.Success = Framework.Definitions.SuccessEnum.Success;
                            InternalResponse = JsonConvert.SerializeObject(transformResponse);
                            return transformResponse;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are stored in ListExceptionDetails and logged with whatever response
                // state has been set so far.
                ListExceptionDetails.Add(new ExceptionDetails(ex, null));
                InternalResponse = JsonConvert.SerializeObject(transformResponse);
                CommunicationLog commLog = FillCommunicationLogObj(requestParameter);
                SaveCommunicationLogsAndExceptionLogs(commLog, out currCommunicationLogId);
            }
            return transformResponse;
        }
        /// <summary>
        /// Saves a Sale with the success action code for the given merchant, terminal, amount,
        /// currency and URN, and returns SaveTransaction's result, which ExecuteOperation ignores.
        /// </summary>
        private long StoreRefundTransaction(Merchant merchant, Terminal terminal, decimal amountTxn, int? hostRefId, int currencyId, string urn)
        {
            return TransactionDBHelper.SaveTransaction(new Common.DbPropertyLayer.Transaction

            {
                Date = DateTime.Now,
                Amount = Convert.ToDecimal(amountTxn),
                MerchantId = merchant.MerchantId,
                MerchantRefId = merchant.MerchantRefId,
                TerminalId = terminal.TerminalId,
                TerminalNodeId = terminal.NodeId,
                CurrencyId = (short)currencyId,
                ResponseCode = Convert.ToInt32(MiGSConstants.SuccessActionCode),
                TxnTypeId = (int)TxnType.Sale,
                MerchantName = merchant.MerchantName,
                AggregatorId = merchant.AggregatorId,
                HostRefId = hostRefId,
                URN = urn
            });
        }
    }
    /// <summary>
    /// Closes the generic Framework.Core.CheckTransferFromOVAToMerchantService with the
    /// ChkTransferFromOVAToMerchant request and response types and adds no members.
    /// </summary>
    public class CheckTransferFromOVAToMerchantService : Framework.Core.CheckTransferFromOVAToMerchantService<ChkTransferFromOVAToMerchantReq, ChkTransferFromOVAToMerchantRes>
    {

    }
}
