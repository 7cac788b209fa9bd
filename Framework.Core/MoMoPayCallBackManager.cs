/*
 * Keeps MoMo Pay requests that wait for a callback or a status check in memory, keyed by Guid, and
 * runs their checks. CheckPendingRequests and CheckNow both go through CheckPendingRequest, which
 * lets one thread at a time mark an entry as processing and dispatches it by callback type to its
 * operation. The entry is removed afterwards unless that operation called ToReRunAgain, which
 * clears the mark and sets the next run time. SetIsReturnCallBack flags an authorization entry
 * whose auth_req_id has arrived and checks it at once.
 */
using Common.Message.Framework.core;
using Common.Message.MoMoPayManagement;
using Common.Message.MoMoPayManagement.CallBack;
using Framework.Manager;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Framework.Core
{
    /// <summary>
    /// The MoMo Pay requests that wait for their callback, by their external reference. The host runs CheckPendingRequests
    /// every minute: a request whose time has come is checked at MoMo Pay by the operation of its callback type, which
    /// takes it out when it is done with it or sets its next run (ToReRunAgain); a merchant's authorization (bc-authorize) waits
    /// for MoMo Pay's callback (SetIsReturnCallBack)
    /// </summary>
    public static class MoMoPayCallBackManager
    {
        /// <summary>
        /// Its one member carries MerchantToOVAPayment's value, so casting between the two enums
        /// keeps the number.
        /// </summary>
        public enum CallBackReqType
        {
            ChkTransferFromMerchantToMomoPay = MoMoPayCallBackType.MerchantToOVAPayment,
        }

        /// <summary>
        /// A request to pay from a merchant to the OVA is saved with the status 1 (MomoPayR2PMerchantToOVA)
        /// </summary>
        public enum CallBackReqStatus
        {
            /// <summary>
            /// 1 marks a check to repeat; the other two members reuse MoMoPayCallBackStatus's
            /// success and failure values.
            /// </summary>
            ReRunAgainRequired = 1,
            OperationSuccess = MoMoPayCallBackStatus.Success,
            OperationFail = MoMoPayCallBackStatus.Failed,
        }

        /// <summary>
        /// Shared by every caller and thread; the entries are changed in place, and their lock
        /// guards only the IsProcessing test-and-set.
        /// </summary>
        public static ConcurrentDictionary<Guid, PendingRequest> PendingRequests { get; } = new ConcurrentDictionary<Guid, PendingRequest>();

        /// <summary>
        /// The request is checked again after the minutes given
        /// </summary>
        public static void ToReRunAgain(Guid referenceId, int minutes)
        {
            // An id that is no longer pending is ignored. Called at 10:00 with 5 minutes, the
            // entry's RunTime becomes 10:05, and the first minute run at or after then picks it
            // up.
            if (PendingRequests.TryGetValue(referenceId, out PendingRequest pendingRequest))
            {
                pendingRequest.RunTime = DateTime.Now.AddMinutes(minutes);
                // Clearing the mark is what keeps the entry, because CheckPendingRequest removes
                // any entry still marked after its check.
                pendingRequest.IsProcessing = false;
            }
        }

        public static void CheckPendingRequests()
        {
            // Entries being checked or not yet due are skipped, and the list snapshot fixes which
            // entries run while checks remove or add others. Checks run one after another on the
            // calling thread.
            foreach (var pending in PendingRequests.Where(p => !p.Value.IsProcessing && p.Value.RunTime <= DateTime.Now).ToList())
            {
                CheckPendingRequest(pending.Key, pending.Value);
            }
        }

        /// <summary>
        /// The request is checked at once (a transfer whose status the merchant asks for, a request that MoMo Pay called back)
        /// </summary>
        public static void CheckNow(Guid referenceId)
        {
            if (PendingRequests.TryGetValue(referenceId, out PendingRequest pendingRequest))
            {
                // RunTime moves to now even when another thread is checking the entry;
                // CheckPendingRequest then returns at once, and a ToReRunAgain from that other
                // check overwrites the time.
                pendingRequest.RunTime = DateTime.Now;
                CheckPendingRequest(referenceId, pendingRequest);
            }
        }

        /// <summary>
        /// MoMo Pay's callback (the pay-link service's MoMoPayCallBackURL): the merchant authorized the request (bc-authorize) that it
        /// names, which is checked at once by the operation that waited for it
        /// </summary>
        public static void SetIsReturnCallBack(MoMoPayCallBackReq request)
        {
            // A null request or a blank auth_req_id matches nothing, and no match gives the
            // default pair with a null Value. Only the first entry with that AuthReqId is flagged.
            var pending = PendingRequests.FirstOrDefault(p => !string.IsNullOrWhiteSpace(request?.auth_req_id) && p.Value.AuthReqId == request.auth_req_id);
            if (pending.Value != null)
            {
                // The flag is set before the check so that the authorization branch in Check runs
                // its operation instead of re-queueing. If the entry is mid-check, the flag stays,
                // and a re-queued entry runs its operation on its next run.
                pending.Value.IsGetReturnCallURL = true;
                CheckNow(pending.Key);
            }
        }

        private static void CheckPendingRequest(Guid id, PendingRequest request)
        {
            // Locking the entry makes the test and the set one step, so a minute run and a
            // CheckNow on the same entry cannot both check it.
            lock (request)
            {
                if (request.IsProcessing)
                {
                    return;
                }
                request.IsProcessing = true;
            }
            // A thrown exception is only logged; the entry is then handled like any finished
            // check.
            try
            {
                Check(id, request);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }

            // Still marked means the operation did not call ToReRunAgain for this id, or threw
            // before doing so, and the entry is dropped. For example, an authorization with no
            // callback yet calls ToReRunAgain(id, 5), is unmarked and stays.
            if (request.IsProcessing)
            {
                PendingRequests.TryRemove(id, out _);
            }
        }

        private static void Check(Guid id, PendingRequest request)
        {
            // Missing ids become 0 before they are passed to the operations.
            int merchantRefId = request.MerchantRefId.GetValueOrDefault();
            long transactionId = request.TransactionId.GetValueOrDefault();
            // Each branch hands the entry's Guid to its operation as Id or ReferenceId; a type
            // with no branch runs nothing and is therefore removed.
            switch ((MoMoPayCallBackType)request.CallBackType)
            {
                case MoMoPayCallBackType.R2P:
                    new MoMoPayCheckRequestToPay().ExecuteOperation(new MoMoPayCheckRequestToPayReq { Id = id, HostId = request.HostId, MobileNumber = request.MobileNumber,
                        MerchantReference = request.MerchantReference, MomoPaySubMerchantsDataStr = request.MomoPaySubMerchantsDataStr,
                        MomoPayApiUser = request.MomoPayApiUser, MomoPayApiPassword = request.MomoPayApiPassword });
                    break;
                case MoMoPayCallBackType.TransferAfterDelivery:
                    new ChkTransferStatusAfterDelivery().ExecuteOperation(new MoMoPayCheckTransferStatusAndSettleTransactionAfterDeliveryReq { ReferenceId = id,
                        MerchantRefId = merchantRefId, TransactionId = transactionId, TransactionAmount = request.TransactionAmount, CallBackURL = request.CallBackURL });
                    break;
                case MoMoPayCallBackType.CommissionAmount:
                    new ChkTransferCommissionAmtStatus<MomoPayCheckTransferCommissionAmountStatusReq, MomoPayCheckTransferCommissionAmountStatusRes>().ExecuteOperation(
                        new MomoPayCheckTransferCommissionAmountStatusReq { ReferenceId = id, MerchantRefId = merchantRefId, TransactionId = transactionId });
                    break;
                case MoMoPayCallBackType.DeliveryTransaction:
                    new ChkTransferDeliveryAmountStatus().ExecuteOperation(new MomoPayCheckTransferDeliveryAmountStatusReq { ReferenceId = id, MerchantRefId = merchantRefId,
                        TransactionId = transactionId, TransactionDeliveryAmount = request.TransactionDeliveryAmount });
                    break;
                case MoMoPayCallBackType.TransferLogisticFees:
                    new CheckTransferLogisticStatus().ExecuteOperation(new CheckTransferLogisticReq { ReferenceId = id, MerchantRefId = merchantRefId,
                        TransactionId = transactionId, TransactionLogisticAmount = request.TransactionLogisticFees });
                    break;
                case MoMoPayCallBackType.CheckTransferStatusAutoSettlement:
                    new Framework.core.CheckTransferAutoSettleCommission().ExecuteOperation(new CheckTransferAutoSettlementCommissionStatusReq { ReferenceId = id, TransactionId = transactionId });
                    break;
                case MoMoPayCallBackType.CheckTransferFromOVAOfferToMerchant:
                    new CheckTransferFromOVAToMerchantService().ExecuteOperation(new ChkTransferFromOVAToMerchantReq { ReferenceId = id, MerchantRefId = merchantRefId,
                        TerminalNodeId = (int)request.TerminalNodeId.GetValueOrDefault(), TransactionId = transactionId });
                    break;
                case MoMoPayCallBackType.OVAToMerchantTransfer:
                    new CheckRefundUsingR2pService().ExecuteOperation(new CheckRefundUsingR2pReq { ReferenceId = id, HostId = request.HostId, MerchantRefId = merchantRefId,
                        TerminalNodeId = request.TerminalNodeId.GetValueOrDefault(), TransactionId = transactionId, TransactionAmount = request.TransactionAmount,
                        MasterTransactionId = request.MasterTransactionId.GetValueOrDefault() });
                    break;
                case MoMoPayCallBackType.MerchantToOVAPayment:
                    new ChkTransferFromMerchantService().ExecuteOperation(new ChkTransferFromMerchantReq { ReferenceId = id, TransactionId = transactionId });
                    break;
                case MoMoPayCallBackType.Gurantee:
                    new MTNR2PMerchantToOVAStatusService<MTNR2PMerchantToOVAStatusReq, MTNR2PMerchantToOVAStatusRes>().ExecuteOperation(new MTNR2PMerchantToOVAStatusReq { Id = id,
                        HostId = request.HostId, MerchantRefId = merchantRefId, TerminalNodeId = (int)request.TerminalNodeId.GetValueOrDefault(), TransactionId = transactionId,
                        MerchantDebt = request.MerchantDebt.GetValueOrDefault(), MomoPayApiUser = request.MomoPayApiUser, MomoPayApiPassword = request.MomoPayApiPassword });
                    break;
                // These three types wait for MoMo Pay's callback;
                // GenerateAuthenticationForCallBackRequest, once called back, falls through to the
                // token-and-refund operation.
                case MoMoPayCallBackType.GenerateAuthenticationForCallBackRequest:
                case MoMoPayCallBackType.AuthorizeMerchantInfo:
                case MoMoPayCallBackType.AuthorizeResetPassword:
                    // the merchant's authorization: its operation runs once MoMo Pay called back (SetIsReturnCallBack)
                    if (!request.IsGetReturnCallURL)
                    {
                        // With no callback yet, the entry is unmarked and checked again five
                        // minutes later, and this repeats until SetIsReturnCallBack sets the flag.
                        ToReRunAgain(id, 5);
                    }
                    else if (request.CallBackType == (int)MoMoPayCallBackType.AuthorizeMerchantInfo)
                    {
                        // After the callback, the operation gets the auth_req_id saved by Ask and
                        // the FBToken, which Ask keeps in the pending entry and not in the saved
                        // row.
                        new GetMoMoPayMerchantInfo().ExecuteOperation(new GetMoMoPayMerchantInfoReq { Id = id, HostId = request.HostId, MobileNumber = request.MobileNumber,
                            auth_req_id = request.AuthReqId, CallBackURL = request.CallBackURL, FBToken = request.FBToken });
                    }
                    else if (request.CallBackType == (int)MoMoPayCallBackType.AuthorizeResetPassword)
                    {
                        new MoMoPayAuthorizeForResetPassword().ExecuteOperation(new GetMoMoPayResetPasswordReq { Id = id, HostId = request.HostId, MobileNumber = request.MobileNumber,
                            auth_req_id = request.AuthReqId, CallBackURL = request.CallBackURL, FBToken = request.FBToken });
                    }
                    else
                    {
                        new MomoPayGetTokenAndRefundService().ExecuteOperation(new MomoPayGetTokenAndRefundReq { Id = id, HostId = request.HostId, MobileNumber = request.MobileNumber,
                            AuthReqId = request.AuthReqId, BaseURL = request.BaseURL, MasterTransactionId = request.MasterTransactionId, MerchantRefId = request.MerchantRefId,
                            TerminalNodeId = (int)request.TerminalNodeId.GetValueOrDefault(), TransactionId = transactionId, TransactionAmount = request.TransactionAmount,
                            TransactionDeliveryAmount = request.TransactionDeliveryAmount, TransactionLogisticFees = request.TransactionLogisticFees.GetValueOrDefault() });
                    }
                    break;
                case MoMoPayCallBackType.Refund:
                    new MomoPayCheckRefundStatusService().ExecuteOperation(new MomoPayCheckRefundStatusReq { ReferenceId = id, BaseURL = request.BaseURL, IsMaster = request.IsMaster,
                        MasterTransactionId = request.MasterTransactionId, MerchantRefId = merchantRefId, TerminalNodeId = (int)request.TerminalNodeId.GetValueOrDefault(),
                        TransactionId = transactionId, TransactionAmount = request.TransactionAmount, TransactionDeliveryAmount = request.TransactionDeliveryAmount,
                        TransactionLogisticFees = request.TransactionLogisticFees });
                    break;
            }
        }
    }
}
