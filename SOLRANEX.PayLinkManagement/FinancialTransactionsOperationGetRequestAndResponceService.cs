/*
 * Returns the logged request and response messages of one transaction that belongs to the
 * signed-in user's merchant or to one of its sub-merchants. The transaction is checked with IsOwn
 * from the base class. Its communication logs are then read and each logged text is decrypted into
 * a TransactionCommunication.
 */
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.FinancialTransactions.Operation;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The messages that a transaction of the user's merchant (or sub-merchant) was requested and answered with (its communication logs, decrypted)
    /// </summary>
    public class FinancialTransactionsOperationGetRequestAndResponceService : FinancialTransactionsOperationBase<RequestAndResponceReq, RequestAndResponceRes>
    {
        protected override void ExecuteInternal(RequestAndResponceReq requestParameter, RequestAndResponceRes responseParameter)
        {
            var transaction = TransactionDBHelper.GetTransaction(requestParameter.TransactionId);
            // A missing transaction and another merchant's transaction raise the same
            // InvalidTransaction error, so the answer does not tell the two cases apart.
            if (transaction == null || !IsOwn(transaction.MerchantRefId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
            }
            // Logs are looked up by the transaction's database ID, not by the id the request gave.
            // Each log becomes one entry with five decrypted fields.
            responseParameter.Messages = CommunicationLogDBHelper.GetTransactionCommunicationLogs(transaction.ID).Select(l => new TransactionCommunication
            {
                OperationName = Decrypt(l.ServiceName),
                InternalRequest = Decrypt(l.InternalRequest),
                InternalResponse = Decrypt(l.InternalResponse),
                ExternalRequest = Decrypt(l.ExternalRequest),
                ExternalResponse = Decrypt(l.ExternalResponse)
            }).ToList();
            responseParameter.Success = true;
        }

        private static string Decrypt(string logged)
        {
            // Null, empty or whitespace log fields are returned unchanged rather than decrypted,
            // so an empty ExternalResponse stays empty.
            return string.IsNullOrWhiteSpace(logged) ? logged : RC5DataEncryption.DecryptData(logged);
        }
    }
}
