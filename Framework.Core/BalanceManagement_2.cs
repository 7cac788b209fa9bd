/*
 * Applies a shadow balance update for a request and turns the result into a response.
 * ExecuteOperation calls ValidateShadowBalance, which sets the currency's decimal places on the
 * request and calls the shadow balance database update. When that update returns a result, an
 * audit record is written on a separate task that the response does not wait for. The audit text
 * is built from the old and new balances and running totals, converted with the request's decimal
 * places. The request object is shared by the update, the audit and the audit message, so
 * DecimalPlace must be set before any of them run.
 */
using System;

using Common.Constants;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;
using Common.Message;
using Common.Message.Framework.core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.Utilities;
using System.Threading.Tasks;
using System.Text;

// Namespace
namespace Framework.Core
{

    public class BalanceManagement<T, R> : SOLRANEXOperationBase<T, R>
        where T : ShadowBalanceReq, new()
        where R : ShadowBalanceRes, new()
    {
        #region Fields

        #endregion //Fields

        #region Methods

        #region IOperation Members

        /// <summary>
        /// A null result or a TrxnStatus other than true makes the response invalid with an
        /// UnknownError action code. A merchant limit breach gets its own message; any other
        /// failure gets the English balance management error.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();
            UpdateShadowBalance _dbResult = ValidateShadowBalance(requestParameter);
            // The null check comes first so the failed path also covers the case where the
            // database helper returned nothing.
            if (_dbResult == null || _dbResult.TrxnStatus != true)
            {
                response.IsValid = false;
                response.MWActionCode = Convert.ToString(((int)ResponseActionCode.UnknownError));
                if (_dbResult != null)
                {
                    response.TransactionLimitStatus = _dbResult.TransactionLimitStatus;
                }
                // The limit status is copied whenever a result exists, but only
                // MerchantLimitExceeded changes the message text.
                if (_dbResult != null && _dbResult.TransactionLimitStatus == (int)TransactionLimitStatusEnum.MerchantLimitExceeded)
                {
                    response.MWMessage = MwServerConstants.MerchantMaxBalanceLimitExceeded;
                }
                else
                {
                    response.MWMessage = GetErrorMessage(ErrorMessagesEnum.BalanceManagementError, CUBELang.EN);
                }
            }
            else
            {
                response.IsValid = true;
                response.CurrentRunningDR = _dbResult.NewRunningDR;
                response.CurrentRunningCR = _dbResult.NewRunningCR;
                response.CurrentRunningCRCount = _dbResult.NewRunningCRCount;
            }
            // Success is YES on both paths; whether the balance update worked is carried by
            // IsValid.
            response.Success = SuccessEnum.YES;
            return response;
        }

        /// <summary>
        /// Writes DecimalPlace into the request before the update, so the database call and the
        /// later audit both use the currency's fraction.
        /// </summary>
        private UpdateShadowBalance ValidateShadowBalance(T requestParameter)
        {
            requestParameter.DecimalPlace = CurrencyManagement.GetDecimalFraction(requestParameter.CurrencyId);
            UpdateShadowBalance _dbResult = ShadowBalanceDBHelper.UpdateShadowBalance(requestParameter);
            if (_dbResult != null)
            {
                // The audit runs on a task that is started but not awaited, so the caller returns
                // before the audit insert finishes and does not see its exceptions.
                Task task = new Task(() =>
                {
                    StoreShadowBalanceAudit(_dbResult, requestParameter);
                });
                task.Start();
            }
            return _dbResult;
        }

        /// <summary>
        /// Builds one ShadowBalanceAudit row from the balance result and the request, then inserts
        /// it. Any failure is logged and then rethrown.
        /// </summary>
        public void StoreShadowBalanceAudit(UpdateShadowBalance shadowBalance, T requestParameter)
        {
            try
            {
                ShadowBalanceAudit entity = new ShadowBalanceAudit();
                entity.MerchantRefId = requestParameter.MerchantRefId;
                entity.CreateDate = DateTime.Now;
                entity.MethodId = requestParameter.MethodId;
                entity.TransactionTypeId = requestParameter.TransactionType;
                entity.AuditMessage = ComposeAuditMessage(shadowBalance, requestParameter);
                // OriginalTrxnId is set only when the request carries a transaction id, so
                // otherwise the entity keeps its default.
                if (requestParameter.TrxnId != null)
                {
                    entity.OriginalTrxnId = requestParameter.TrxnId;
                }
                ShadowBalanceAuditDBHelper.ShadowBalanceAuditInsert(entity);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                throw ex;
            }
        }

        /// <summary>
        /// Joins "label: value" pairs with ", " in a fixed order: terminal, old balance and running
        /// totals, then new ones. Each amount except the two counts is converted with the request's
        /// DecimalPlace.
        /// </summary>
        private string ComposeAuditMessage(UpdateShadowBalance shadowBalance, T requestParameter)
        {
            StringBuilder auditMessage = new StringBuilder();
            auditMessage.Append("TerminalId: " + requestParameter.TerminalId);
            auditMessage.Append(", Merchant Old Balance: " + AmountConverter.ConvertFromPiaster(shadowBalance.OldBalance, requestParameter.DecimalPlace));
            auditMessage.Append(", Old Running CR: " + AmountConverter.ConvertFromPiaster(shadowBalance.CurrentRunningCR, requestParameter.DecimalPlace));
            auditMessage.Append(", Old Running CR Count: " + shadowBalance.CurrentRunningCRCount);
            auditMessage.Append(", Old Running DR: " + AmountConverter.ConvertFromPiaster(shadowBalance.CurrentRunningDR, requestParameter.DecimalPlace));
            auditMessage.Append(", Merchant New Balance: " + AmountConverter.ConvertFromPiaster(shadowBalance.CurrentBalance, requestParameter.DecimalPlace));
            auditMessage.Append(", New Running CR: " + AmountConverter.ConvertFromPiaster(shadowBalance.NewRunningCR, requestParameter.DecimalPlace));
            auditMessage.Append(", New Running CR Count: " + shadowBalance.NewRunningCRCount);
            auditMessage.Append(", New Running DR: " + AmountConverter.ConvertFromPiaster(shadowBalance.NewRunningDR, requestParameter.DecimalPlace));
            // Only a positive transaction amount is written, so zero or negative amounts are left
            // out of the audit text.
            if (requestParameter.TrxnAmount > 0)
            {
                auditMessage.Append(", TransactionAmount: " + AmountConverter.ConvertFromPiaster(requestParameter.TrxnAmount, requestParameter.DecimalPlace));
            }
            // The net amount is added only when it is present.
            if (requestParameter.TrxnNetAmount != null)
            {
                auditMessage.Append(", TransactionNetAmount: " + AmountConverter.ConvertFromPiaster(requestParameter.TrxnNetAmount, requestParameter.DecimalPlace));
            }
            return auditMessage.ToString();
        }

        #endregion //IOperation Members

        #endregion //Methods

    }//End of Class BalanceManagement

}//End of Namespace
