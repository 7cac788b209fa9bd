using Common.Message.CubeMessages.PayLink;
using Common.Message.TransactionMessages;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    public class SendReceiptToEmailService : SendReceiptToEmailService<SendReceiptToEmailReq, SendReceiptToEmailRes>
    {
    }

    /// <summary>
    /// Mails the customer receipt of a stored payment of the merchant (TransactionNotFound otherwise) to the address:
    /// SendReceipt, as the TransactionService's SendTransactionReceipt runs it (a valid address, an approved payment)
    /// </summary>
    public class SendReceiptToEmailService<T, R> : PayLinkOperationBase<T, R>
        where T : SendReceiptToEmailReq, new()
        where R : SendReceiptToEmailRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var transaction = PayLinkPayments.GetMerchantTransaction(requestParameter.SystemReference, requestMerchant);
            PayLinkAnswers.Succeeded(new SendReceipt().ExecuteOperation(new SendtransactionReceiptReq
            {
                TransactionId = transaction.ID.ToString(),
                EmailTo = requestParameter.Email ?? string.Empty,
                MerchantRefId = requestMerchant.MerchantRefId.ToString()
            }));
            responseParameter.Success = true;
        }
    }
}
