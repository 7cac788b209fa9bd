/*
 * Refunds a MoMo Pay master transaction of the request merchant, or one of its parts, by handing
 * the request's ids and amounts to CubeRefundTransaction. A failed refund becomes a business
 * exception; a successful one answers with its action code and the refund's transaction id.
 */
using Common.Exceptions;
using Common.Message.MoMoPayManagement;

namespace Framework.Core
{
    /// <summary>
    /// A refund of the request merchant's MoMo Pay master transaction (or of one of its parts), made by CubeRefundTransaction
    /// </summary>
    public class MomoPayRefundTransferService : MerchantAppOperationBase<MomoPayRefundTransferReq, MomoPayRefundTransferRes>
    {
        protected override void ExecuteInternal(MomoPayRefundTransferReq requestParameter, MomoPayRefundTransferRes responseParameter)
        {
            // MerchantId comes from requestMerchant, not from the request, so the refund always
            // runs under the caller's own merchant.
            var refund = new CubeRefundTransaction().ExecuteOperation(new CubeRefundReq
            {
                MerchantId = requestMerchant.MerchantId,
                IsMaster = requestParameter.IsMaster,
                MasterTransactionId = requestParameter.MasterTransactionId,
                TransactionId = requestParameter.TransactionId,
                TransactionAmount = requestParameter.TransactionAmount,
                TransactionDeliveryAmount = requestParameter.TransactionDeliveryAmount,
                TransactionLogisticFees = requestParameter.TransactionLogisticFees
            });
            if (refund.Success != Framework.Definitions.SuccessEnum.Success)
            {
                // The failed refund's action code becomes the exception's message key, and
                // InvalidRequest is used when it has none.
                throw new SOLRANEXBusinessException(refund.ActionCode ?? Common.Constants.MwServerConstants.InvalidRequest);
            }
            responseParameter.ActionCode = refund.ActionCode;
            responseParameter.RefundTransactionId = refund.TransactionId;
            responseParameter.Success = true;
        }
    }
}
