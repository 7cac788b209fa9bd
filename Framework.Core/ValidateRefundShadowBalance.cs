/*
 * Checks a refund against the refund shadow balance of its original transaction by calling
 * RefundShadowBalanceDBHelper, which returns a status id. A Failure status is turned into one of
 * two error messages, chosen by comparing the refund amount with the original transaction amount.
 * The result counts as successful only when no error message was set. The non-generic class fixes
 * the request and response types.
 */
using Common.Constants;
using Common.Message.BalanceManagement;
using Common.Message.Framework.core;
using Framework.Interfaces;
using SOLRANEX.DBHelper;
using System;

namespace Framework.Core
{
    public class ValidateRefundShadowBalance : ValidateRefundShadowBalance<ValidateRefundShadowBalanceReq, ValidateRefundShadowBalanceRes>
    { }
    public class ValidateRefundShadowBalance<T, R> : SOLRANEXOperationBase<T, R>
        where R : ValidateRefundShadowBalanceRes, new()
        where T : ValidateRefundShadowBalanceReq, new()
    {
        public override R ExecuteOperation(T requestParameter)
        {
            return null;
        }

        /// <summary>
        /// This Method used to check the refund shadow balance and update the balance.
        /// </summary>
        /// <param name="requestParameter">The refund request holding the transaction and amount.</param>
        /// <returns>The validation result.</returns>
        public ValidateRefundShadowBalanceRes RefundShadowBalanceCheck(ValidateRefundShadowBalanceReq requestParameter)
        {
            // With a null Transaction, the new R is returned as constructed and the database is
            // not touched.
            var validateRefundShadowBalanceRes = new R();

            if (requestParameter.Transaction != null)
            {
                var updateRefundShadowBalanceRes = UpdateRefundShadowBalance(requestParameter);

                // All four outcome fields are copied from the update result into the caller's
                // result.
                validateRefundShadowBalanceRes.ErrorMessage = updateRefundShadowBalanceRes.ErrorMessage;
                validateRefundShadowBalanceRes.TransactionStatus = updateRefundShadowBalanceRes.TransactionStatus;
                validateRefundShadowBalanceRes.Exception = updateRefundShadowBalanceRes.Exception;
                validateRefundShadowBalanceRes.Success = updateRefundShadowBalanceRes.Success;
            }

            return validateRefundShadowBalanceRes;
        }

        /// <summary>
        /// This Method will update the refund balance. 
        /// </summary>
        /// <param name="requestParameter">The refund request holding the transaction and amount.</param>
        /// <returns>The update result.</returns>
        private ValidateRefundShadowBalanceRes UpdateRefundShadowBalance(ValidateRefundShadowBalanceReq requestParameter)
        {
            ValidateRefundShadowBalanceRes validateRefundShadowBalanceRes = new R();

            // An empty or null TxnAmount becomes 0; text that is not a number makes
            // Convert.ToDecimal throw FormatException.
            decimal txnAmount = Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount);

            var updRerundBalRetObj = RefundShadowBalanceDBHelper.UpdateRefundShadowBalance(
                new RefundShadowBalanceReq()
                {
                    MethodId = requestParameter.MessageTypeID,
                    TxnId = requestParameter.Transaction.ID,
                    RefundTrxnAmount = txnAmount,
                });

            // The database status is passed through as TransactionStatus whatever its value.
            validateRefundShadowBalanceRes.TransactionStatus = updRerundBalRetObj.StatusID;

            if (updRerundBalRetObj.StatusID == (int)Definitions.TransactionStatus.Failure)
            {
                // With Transaction.Amount 100 and a failed update, a refund of 150 gets
                // InvalidTransactionRefundAmount, while a refund of 40 gets
                // InvalidTransactionMultiRefundAmount.
                if (txnAmount > requestParameter.Transaction.Amount)
                {
                    validateRefundShadowBalanceRes.ErrorMessage = MwServerConstants.InvalidTransactionRefundAmount;

                }
                else
                {
                    validateRefundShadowBalanceRes.ErrorMessage = MwServerConstants.InvalidTransactionMultiRefundAmount;

                }
            }
            // Success is set only when no error message was assigned, so any non-Failure status
            // counts as success.
            if (string.IsNullOrEmpty(validateRefundShadowBalanceRes.ErrorMessage))
            {
                validateRefundShadowBalanceRes.Success = true;
            }

            return validateRefundShadowBalanceRes;
        }
    }
}
