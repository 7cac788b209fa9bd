using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The stored payments that the pay-link service's invoices, orders and receipts name by their id (SystemReference)
    /// </summary>
    public static class PayLinkPayments
    {
        /// <summary>
        /// The merchant's stored transaction with the id (of the terminal, where one is named), else TransactionNotFound
        /// </summary>
        public static Transaction GetMerchantTransaction(long systemReference, Merchant merchant, Terminal terminal = null)
        {
            var transaction = systemReference > 0 ? TransactionDBHelper.GetTransaction(systemReference) : null;
            if (transaction == null || transaction.MerchantRefId != merchant.MerchantRefId || (terminal != null && transaction.TerminalNodeId != terminal.NodeId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
            }
            return transaction;
        }

        /// <summary>
        /// The approved sale of the merchant's terminal with the id (TransactionNotFound, or InvalidTransaction where it is
        /// not approved, is a refund, or paid another order than the one named)
        /// </summary>
        public static Transaction GetApprovedSale(long systemReference, Merchant merchant, Terminal terminal, string orderId = null)
        {
            var transaction = GetMerchantTransaction(systemReference, merchant, terminal);
            if (transaction.ResponseCode != 0 || transaction.IsRefund
                || (orderId != null && !string.IsNullOrWhiteSpace(transaction.OrderId) && transaction.OrderId != orderId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
            }
            return transaction;
        }
    }
}
