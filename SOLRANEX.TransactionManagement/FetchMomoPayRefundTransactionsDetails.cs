using System;
using System.Linq;

namespace SOLRANEX.TransactionManagement
{
    public class FetchMomoPayRefundTransactionsDetails : FetchMomoPayRefundTransactionsDetails<Common.Message.TransactionMessages.FetchMomoPayRefundTransactionDetailsReq
        , Common.Message.TransactionMessages.FetchMomoPayRefundTransactionDetailsRes>
    {
        
    }
    public class FetchMomoPayRefundTransactionsDetails<T, R> : Framework.Core.TransformOperationBase<T, R>
        where T : Common.Message.TransactionMessages.FetchMomoPayRefundTransactionDetailsReq, new()
        where R : Common.Message.TransactionMessages.FetchMomoPayRefundTransactionDetailsRes, new()
    {
        public override R ExecuteOperation(T request)
        {
            R response = new R();
            var MomoPayRefundTxnDetails_temp = DBHelper.MomoPayRefundTxnDetailsDbHelper.GetAllMomoPayRefundTxnsDetails(
                new Common.DbPropertyLayer.GetAllMomoPayRefundTxnsDetailsModel
                {
                    MasterTransactionId = request.MasterTransactionId,
                    TransactionId = request.TransactionId,
                    DisplayLength = request.DisplayLength,
                    DisplayStart = request.DisplayStart
                });

            if (MomoPayRefundTxnDetails_temp?.Any() == true)
            {
                response.MomoPayRefundTxnDetails = new System.Collections.Generic.List<Common.Message.TransactionMessages.MomoPayRefundTransactionDetailsViewModel>();
                foreach (var TxnDetail in MomoPayRefundTxnDetails_temp)
                {

                    response.MomoPayRefundTxnDetails.Add(
                    new Common.Message.TransactionMessages.MomoPayRefundTransactionDetailsViewModel
                    {
                        DateTime = TxnDetail.DateTime,
                        Id = TxnDetail.Id,
                        TransactionId = TxnDetail.TransactionId,
                        MasterTransactionId = TxnDetail.MasterTransactionId,
                        MerchantId = request.MerchantId == null ? long.Parse(DBHelper.MerchantDBHelper.GetMerchant(TxnDetail.MerchantRefId, false)?.MerchantId.ToString()) : request.MerchantId.Value,
                        MerchantRefId = TxnDetail.MerchantRefId,
                        TerminalId = request.TerminalId == null ? long.Parse(DBHelper.TerminalDBHelper.GetTerminal(int.Parse(TxnDetail.TerminalNodeId.ToString()))?.TerminalId.ToString()) : request.TerminalId.Value,
                        Reason = TxnDetail.Reason,
                        Stage = TxnDetail.Stage,
                        Status = TxnDetail.Status,
                        TerminalNodeId = TxnDetail.TerminalNodeId,
                        TransactionAmount = TxnDetail.TransactionAmount,
                        TransactionDeliveryAmount = TxnDetail.TransactionDeliveryAmount,
                        TransactionLogisticFees = TxnDetail.TransactionLogisticFees
                    });
                }
                response.TotalCount = MomoPayRefundTxnDetails_temp.First().TotalCount;
            }
            else
            {
                response.MomoPayRefundTxnDetails = new System.Collections.Generic.List<Common.Message.TransactionMessages.MomoPayRefundTransactionDetailsViewModel>();
                response.TotalCount = 0;
            }

            return response;
        }
    }

}
