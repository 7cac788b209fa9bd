/*
 * Asks a payment host for the status of a logistics transfer recorded as a waiting callback, and
 * either closes, fails or requeues that callback depending on the answer. The callback row is
 * loaded first, and nothing else happens unless it has the CheckTransferLogisticStatus type and
 * Waiting status. On success it marks the delivery settlement rows settled, writes negating
 * withdrawal rows for the logistic transaction and, once every counted sub-merchant row is
 * settled, for the master transaction too. Along the way the base-class fields InternalRequest,
 * ExternalRequest, ExternalResponse and InternalResponse collect the exchanged payloads, and these
 * are encrypted and logged at the end or in the catch block.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Transaction = System.Transactions.Transaction;
using Common.DbPropertyLayer;
using Common.Message;
using Framework.Interfaces;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Framework.Core
{
	/// <summary>
	/// T supplies ReferenceId, TransactionId, MerchantRefId and TransactionLogisticAmount, and R is
	/// only constructed and serialized.
	/// </summary>
	public class CheckTransferLogisticStatus<T, R> : SOLRANEXOperationBase<T, R>
		where T : CheckTransferLogisticReq, new()

		where R : CheckTransferLogisticRes, new()
	{
		public long currCommunicationLogId;

		public override R ExecuteOperation(T requestParameter)
		{
			// No member of this R is set here, so every return hands back a default-constructed
			// response.
			R operationResponse = new R();

			// This lookup runs outside the try, so an exception from it bypasses the logging in
			// the catch block.
			var momoPayCallBackRequest = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.ReferenceId);

			try
			{
				// If the record is missing, of another type or no longer Waiting, the method skips
				// straight to the final return without calling the host or writing a log.
				if (momoPayCallBackRequest != null && momoPayCallBackRequest.CallBackType == (int)MOMOPayCallBackType.CheckTransferLogisticStatus && momoPayCallBackRequest.CallBackStatus == (int)MOMOPayCallBackStatus.Waiting)
				{
					InternalRequest = JsonConvert.SerializeObject(requestParameter);

					// The host is matched on the callback's HostRefId; if no host matches, nothing
					// is sent or logged.
					var smartPayHost = System.Linq.Enumerable.FirstOrDefault<HostsCommunicator>(MWServer.Instance.HostsFactory.HostsList, host => host.HostRefId == momoPayCallBackRequest.HostRefId);

					if (smartPayHost != null)
					{
						MOMOPayConfigurations momoPayConfigurations = new MOMOPayConfigurations
						{
							TransactionType = MOMOPayConstants.MOMOPayTransactionType.CheckTransferLogisticStatus,
							RequestReferenceId = requestParameter.ReferenceId.ToString()
						};

						ExternalRequest = JsonConvert.SerializeObject(momoPayConfigurations);

						// The cast is explicit, so a reply of any other type throws and ends up in
						// the catch block.
						var momoPayHostResponse = (MOMOPayExternalRes)smartPayHost.SendMessage(null, momoPayConfigurations);

						GetTransferStatusRes momoPayResponse = null;

						if (momoPayHostResponse != null)
						{
							// momoPayResponse stays null for a missing reply or a blank body, and
							// the check below then treats that as not successful.
							if (!string.IsNullOrWhiteSpace(((MOMOPayExternalRes)momoPayHostResponse).ResponseStr))
							{
								momoPayResponse = JsonConvert.DeserializeObject<GetTransferStatusRes>(((MOMOPayExternalRes)momoPayHostResponse).ResponseStr);
							}
						}

						// A null momoPayResponse serializes to the text "null", so
						// ExternalResponse is never blank and is always encrypted for the log.
						ExternalResponse = JsonConvert.SerializeObject(momoPayResponse);

						// Success needs all five conditions: a reply, a non-null body, HTTP 200, a
						// parsed body and status "SUCCESSFUL"; for example, 200 with status
						// "PENDING" fails here.
						if (momoPayHostResponse == null || momoPayHostResponse.ResponseStr == null || momoPayHostResponse.ResponseCode != HttpStatusCode.OK || momoPayResponse == null || momoPayResponse.status != "SUCCESSFUL")
						{
							momoPayCallBackRequest.IsProcessing = false;

							momoPayCallBackRequest.ResponseStr = ((MOMOPayExternalRes)momoPayHostResponse)?.ResponseStr;

							// Replies of 500, 400 or 404, or a 200 with status "FAILED", are
							// final: the callback becomes RetriesReached and is dropped from the
							// pending dictionary. Anything else, such as 503 or 200 with
							// "PENDING", keeps it Waiting.
							if (((MOMOPayExternalRes)momoPayHostResponse)?.ResponseCode == HttpStatusCode.InternalServerError || ((MOMOPayExternalRes)momoPayHostResponse)?.ResponseCode == HttpStatusCode.BadRequest || ((MOMOPayExternalRes)momoPayHostResponse)?.ResponseCode == HttpStatusCode.NotFound || (momoPayHostResponse?.ResponseCode == HttpStatusCode.OK && momoPayResponse?.status == "FAILED"))
							{
								momoPayCallBackRequest.CallBackStatus = (int)MOMOPayCallBackStatus.RetriesReached;

								MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

								MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out PendingRequest value);
							}
							else
							{
								momoPayCallBackRequest.CallBackStatus = (int)MOMOPayCallBackStatus.Waiting;

								MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

								// The callback keeps its Waiting status, which is what the guard
								// above requires, so a rerun can pass it again.
								MoMoPayCallBackManager.ToReRunAgain(requestParameter.ReferenceId, (int)MOMOPayConstants.MOMOPayTransactionType.CheckTransferLogisticStatus);
							}

							InternalResponse = JsonConvert.SerializeObject(operationResponse);

							var communicationLog = FillCommunicationLogObj(requestParameter);

							// This call assigns currCommunicationLogId through the out parameter.
							SaveCommunicationLogsAndExceptionLogs(communicationLog, out currCommunicationLogId);

							return operationResponse;
						}

						// The settlement row for this transaction and merchant is flagged settled
						// before any AMS rows are checked.
						var momoPaySettelmentAfterDelivery = MomoPaySettelmentAfterDeliveryDbHelper.GetByTxnIdAndMerchantRefId(requestParameter.TransactionId, requestParameter.MerchantRefId);
						momoPaySettelmentAfterDelivery.IsSettled = true;
						MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(momoPaySettelmentAfterDelivery);

						// The sub-merchant row is found through its link to this settlement row's
						// Id, and its transfer status record is then flagged settled as well.
						var subMerchantSettelmentData = MomoPaySettelmentAfterDeliveryDbHelper.GetSubMerchantDataByDeliveryOriginalId(deliveryOriginalId: momoPaySettelmentAfterDelivery.Id);
						if (subMerchantSettelmentData != null)
						{
							var momoPayTransferAfterDeliveryStatus = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(subMerchantSettelmentData.TransactionId);
							if (momoPayTransferAfterDeliveryStatus != null)
							{
								momoPayTransferAfterDeliveryStatus.IsSettled = true;
								MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(momoPayTransferAfterDeliveryStatus);
							}
						}

						var amsLogisticTxn = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelmentAfterDelivery.TransactionId.GetValueOrDefault());
						// An AMS transaction that is already settled means its withdrawal was
						// written earlier, so the callback is closed without adding a second
						// withdrawal row.
						if (amsLogisticTxn.IsSettled)
						{
							momoPayCallBackRequest.CallBackStatus = (int)MOMOPayCallBackStatus.Succesfull;
							momoPayCallBackRequest.ResponseStr = momoPayHostResponse.ResponseStr;
							momoPayCallBackRequest.TransactionId = requestParameter.TransactionId;
							momoPayCallBackRequest.IsProcessing = false;
							MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

							MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out PendingRequest settledRequest);

							InternalResponse = JsonConvert.SerializeObject(operationResponse);

							var settledCommunicationLog = FillCommunicationLogObj(requestParameter);

							SaveCommunicationLogsAndExceptionLogs(settledCommunicationLog, out currCommunicationLogId);

							return operationResponse;
						}
						amsLogisticTxn.IsSettled = true;
						AMSTransactionsDBHelper.SaveAMSTransaction(amsLogisticTxn);

						// The withdrawal row negates the requested logistic amount; for example,
						// 25.50 gives Amount and NetAmount of -25.50, and a missing amount gives
						// 0.
						var amsOutputLogisticTxn = new AMSTransactions()
						{
							TxnId = amsLogisticTxn.TxnId,
							TransactionTypeId = (int)AMSTransactionConstants.AMSTransactionType.Withdrawal,
							Amount = -1 * decimal.Parse(requestParameter.TransactionLogisticAmount.GetValueOrDefault().ToString()),
							CRDRType = 0,
							MDRCalcValue = 0,
							ConvFees = 0,
							Tips = 0,
							AcqFees = 0,
							NetAmount = decimal.Parse(requestParameter.TransactionLogisticAmount.GetValueOrDefault().ToString()) * -1,
							CreateDateTime = DateTime.Now,
							UpdateDateTime = DateTime.Now,
							ConsumerAmount = 0,
							MerchantRefID = amsLogisticTxn.MerchantRefID,
							IsSettled = true,
							IsWithdrawal = true,
							IsSuspect = false,
							ExternalReferenceId = momoPayResponse?.financialTransactionId
						};
						AMSTransactionsDBHelper.SaveAMSTransaction(amsOutputLogisticTxn);

						// Refund rows are left out, so they never hold back settlement of the
						// master transaction.
						var momoPaySettelmentAfterDeliverySubMerchantsData = MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(momoPaySettelmentAfterDelivery.MasterTransactionId).Where(x => !x.IsRefund);

						// Only a row that carries a CommissionOriginalId and belongs to this
						// master transaction is taken as the master row.
						var momoPaySettelmentAfterDeliveryMasterTxn = momoPaySettelmentAfterDeliverySubMerchantsData.FirstOrDefault(x => x.CommissionOriginalId.HasValue && x.MasterTransactionId == momoPaySettelmentAfterDelivery.MasterTransactionId);
						if (momoPaySettelmentAfterDeliveryMasterTxn != null)
						{
							// If the bank commission merchant's account does not allow commission
							// transfers, the commission row is dropped from the set, so its
							// unsettled state cannot block the master.
							var momoPayBankAccount = MomoPayAccountDbHelper.GetMomoPayAccount(MerchantDBHelper.GetBankCommissionMerchant(smartPayHost.BankId.GetValueOrDefault()).MomoPayAccountId.GetValueOrDefault());
							if (!momoPayBankAccount.AllowTransferCommissionAmount)
							{
								momoPaySettelmentAfterDeliverySubMerchantsData = momoPaySettelmentAfterDeliverySubMerchantsData.Where(x => x.Id != momoPaySettelmentAfterDeliveryMasterTxn.CommissionOriginalId.GetValueOrDefault());
							}
						}

						// The master is settled only when no counted row is still unsettled; for
						// example, with three rows and two settled it is skipped and can be
						// settled by a later call.
						if (!momoPaySettelmentAfterDeliverySubMerchantsData.Any(x => !x.IsSettled))
						{
							var amsMasterTxn = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(momoPaySettelmentAfterDelivery.MasterTransactionId);

							// This check stops a repeated call from writing a second master
							// withdrawal.
							if (!amsMasterTxn.IsSettled)
							{
								amsMasterTxn.IsSettled = true;
								AMSTransactionsDBHelper.SaveAMSTransaction(amsMasterTxn);

								// The master withdrawal negates the stored amounts; for example,
								// Amount 100 becomes -100.
								var amsOutputMasterTxn = new AMSTransactions()
								{
									TxnId = momoPaySettelmentAfterDelivery.MasterTransactionId,
									TransactionTypeId = (int)AMSTransactionConstants.AMSTransactionType.Withdrawal,
									Amount = amsMasterTxn.Amount * -1,
									CRDRType = 0,
									MDRCalcValue = 0,
									ConvFees = 0,
									Tips = 0,
									AcqFees = 0,
									NetAmount = amsMasterTxn.NetAmount * -1,
									CreateDateTime = DateTime.Now,
									UpdateDateTime = DateTime.Now,
									ConsumerAmount = 0,
									MerchantRefID = amsMasterTxn?.MerchantRefID,
									IsSettled = true,
									IsWithdrawal = true,
									IsSuspect = false
								};
								AMSTransactionsDBHelper.SaveAMSTransaction(amsOutputMasterTxn);
							}
						}

						// These fields are filled the same way as on the already-settled path, so
						// both paths leave the callback in the same final state.
						momoPayCallBackRequest.CallBackStatus = (int)MOMOPayCallBackStatus.Succesfull;
						momoPayCallBackRequest.ResponseStr = momoPayHostResponse.ResponseStr;
						momoPayCallBackRequest.TransactionId = requestParameter.TransactionId;
						momoPayCallBackRequest.IsProcessing = false;
						MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(momoPayCallBackRequest);

						MoMoPayCallBackManager.PendingRequests.TryRemove(requestParameter.ReferenceId, out PendingRequest removedRequest);

						InternalResponse = JsonConvert.SerializeObject(operationResponse);

						// Each payload is RC5-encrypted only when it has text; blank ones are
						// logged as null.
						string encryptedInternalRequest = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
						string encryptedInternalResponse = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
						string encryptedExternalRequest = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
						string encryptedExternalResponse = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;

						// On this path the method does not assign currCommunicationLogId, so the
						// log gets whatever value the field already holds.
						LogManager.LogCommunicationMessage(
							encryptedInternalRequest,
							encryptedInternalResponse,
							encryptedExternalRequest,
							encryptedExternalResponse,
							ConvertTo.SafeLong(0),
							momoPayCallBackRequest.TerminalNodeId != null ? (int?)int.Parse(momoPayCallBackRequest.TerminalNodeId.ToString()) : null,
							momoPayCallBackRequest.MerchantRefId,
							null,
							null,
							0,
							null,
							currCommunicationLogId,
							"CheckTransferLogisticStatus");
					}
				}
			}
			catch (Exception ex)
			{
				// Payloads not yet captured when the failure happened are logged as null, and the
				// exception is then recorded against currCommunicationLogId before it is rethrown.
				string encryptedInternalRequest = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
				string encryptedInternalResponse = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
				string encryptedExternalRequest = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
				string encryptedExternalResponse = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;

				LogManager.LogCommunicationMessage(
					encryptedInternalRequest,
					encryptedInternalResponse,
					encryptedExternalRequest,
					encryptedExternalResponse,
					ConvertTo.SafeLong(0),
					momoPayCallBackRequest.TerminalNodeId != null ? (int?)int.Parse(momoPayCallBackRequest.TerminalNodeId.ToString()) : null,
					momoPayCallBackRequest.MerchantRefId,
					null,
					null,
					0,
					null,
					currCommunicationLogId,
					"CheckTransferLogisticStatus");

				LogManager.LogException(ex, currCommunicationLogId);

				throw ex;
			}

			// Reached when the guard or the host lookup fails, or after a full settlement.
			return operationResponse;
		}
	}
}
