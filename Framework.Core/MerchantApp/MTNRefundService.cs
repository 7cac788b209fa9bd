using Common.Message.MoMoPayManagement;
using Common.Message.MTNRefund;

namespace Framework.Core
{
    /// <summary>
    /// A refund of the request merchant's MoMo Pay sale from the merchant's MoMo account: MoMoPayAuthorizeMerchantForRefund asks
    /// MoMo Pay to have the merchant authorize it; on MoMo Pay's callback MomoPayGetTokenAndRefundService refunds the customer
    /// </summary>
    public class MTNRefundService : MerchantAppOperationBase<MTNRefundReq, MTNRefundRes>
    {
        /// <summary>
        /// This only asks for the merchant's authorization. The customer is refunded later, on MoMo
        /// Pay's callback.
        /// </summary>
        protected override void ExecuteInternal(MTNRefundReq requestParameter, MTNRefundRes responseParameter)
        {
            // bankId, requestMerchant and requestTerminal come from the base operation.
            var authorization = new MoMoPayAuthorizeMerchantForRefund().ExecuteOperation(new MoMoPayAuthorizeMerchantForRefundReq
            {
                BankId = bankId.GetValueOrDefault(),
                BaseURL = requestParameter.BaseURL,
                Merchant = requestMerchant,
                Terminal = requestTerminal,
                MasterTransactionId = requestParameter.MasterTransactionId,
                TransactionId = requestParameter.TransactionId,
                TransactionAmount = requestParameter.TransactionAmount,
                TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                TransactionLogisticFees = requestParameter.TransactionLogisticFees
            });
            responseParameter.ReferenceId = authorization.ReferenceId;
            // Success mirrors the authorization request, not the refund.
            responseParameter.Success = authorization.Sucess;
        }
    }
}
