using Common.Message.CubeMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CubeManagement
{
    public class CheckBatchStatus : CheckBatchStatus<CheckBatchStatusReq, CheckBatchStatusRes>
    {
    }

    /// <summary>
    /// A batch of the terminal through a host: the counts and amounts of its approved sales and refunds that no
    /// settlement holds yet, and whether a settlement holds the batch
    /// </summary>
    public class CheckBatchStatus<T, R> : CubeTerminalOperationBase<T, R>
        where T : CheckBatchStatusReq, new()
        where R : CheckBatchStatusRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var totals = TransactionDBHelper.GetSettlementTotals(RequestTerminal.NodeId, RequestMerchant.MerchantRefId, requestParameter.BatchID, requestParameter.HostID);
            responseParameter.SaleTotalCount = totals.SaleTotalCount;
            responseParameter.SaleTotalAmount = totals.SaleTotalAmount;
            responseParameter.RefundTotalCount = totals.RefundTotalCount;
            responseParameter.RefundTotalAmount = totals.RefundTotalAmount;
            responseParameter.IsSettled = TransactionDBHelper.GetTransactionByBatchNodeMerchant(requestParameter.BatchID, RequestTerminal.NodeId, RequestMerchant.MerchantRefId)?.SettlementId != null;
        }
    }
}
