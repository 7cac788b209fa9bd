/*
 * Sends a transaction receipt by forwarding the request to a SendReceipt operation and copying
 * that operation's success flag and errors into the response.
 */
using Framework.Core;
using Framework.Definitions;
using Common.Message.TransactionMessages;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Send Transaction Receipt
    /// </summary>
    public class SendTransactionReceiptService : SendtransactionReceiptService<SendtransactionReceiptReq, SendtransactionReceiptRes>
    {
    }

    /// <summary>
    /// Send Transaction Receipt
    /// </summary>
    /// <typeparam name="T">SendtransactionReceiptReq</typeparam>
    /// <typeparam name="R">SendtransactionReceiptRes</typeparam>
    public class SendtransactionReceiptService<T, R> : TransformOperationBase<T, R>
       where T : SendtransactionReceiptReq, new()
       where R : SendtransactionReceiptRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            SendReceipt receiptOperation = new SendReceipt();
            // A fresh SendtransactionReceiptReq carries only these five fields, so any other data
            // on a derived request type T does not reach SendReceipt.
            SendtransactionReceiptReq serviceReq = new SendtransactionReceiptReq() {
                EmailTo = requestParameter.EmailTo,
                ExternalReceiptNo = requestParameter.ExternalReceiptNo,
                TransactionChannel = requestParameter.TransactionChannel,
                TransactionId = requestParameter.TransactionId,
                MerchantRefId = requestParameter.MerchantRefId
            };
            SendtransactionReceiptRes receiptResp = receiptOperation.ExecuteOperation(serviceReq);
            // The outcome is taken over as is. Execute adds no checks of its own, so the response
            // succeeds or fails exactly as SendReceipt reports.
            responseParameter.Success = receiptResp.Success;
            responseParameter.Errors = receiptResp.Errors;
        }
    }
}
