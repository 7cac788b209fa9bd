using System;
using System.Collections.Concurrent;

namespace Framework.Core
{
    /// <summary>
    /// The MoMo Pay requests that wait for their callback, by their external reference
    /// </summary>
    public static class MoMoPayCallBackManager
    {
        public enum CallBackReqType
        {
            ChkTransferFromMerchantToMomoPay = MoMoPayCallBackType.MerchantToOVAPayment,
        }

        public enum CallBackReqStatus
        {
            OperationSuccess = MoMoPayCallBackStatus.Success,
            OperationFail = MoMoPayCallBackStatus.Failed,
            ReRunAgainRequired = MoMoPayCallBackStatus.Pending,
        }

        public static ConcurrentDictionary<Guid, PendingRequest> PendingRequests { get; } = new ConcurrentDictionary<Guid, PendingRequest>();

        /// <summary>
        /// The request is checked again after the minutes given
        /// </summary>
        public static void ToReRunAgain(Guid referenceId, int minutes)
        {
            if (PendingRequests.TryGetValue(referenceId, out PendingRequest pendingRequest))
            {
                pendingRequest.RunTime = DateTime.Now.AddMinutes(minutes);
                pendingRequest.IsProcessing = false;
            }
        }
    }
}
