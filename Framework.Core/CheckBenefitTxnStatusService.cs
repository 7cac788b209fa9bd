/*
 * Reports the status of a PayLink benefit payment looked up by the request's ExtraInfo. When a
 * matching transaction exists, the response is filled from it, and the payer name is fetched from
 * the invoice service when the order id is numeric. When no transaction exists, a stored benefit
 * error for that ExtraInfo is returned as the message. With no stored error either, the payment is
 * reported as cancelled, and a background job records a shadow balance failure for the merchant.
 * The merchant is loaded into an instance field during ExecuteInternal and later passed to that
 * job.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using SOLRANEX.DBHelper;
using Common.Message;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;

// Namespace
namespace Framework.Core
{
    public class CheckBenefitTxnStatusService : CheckBenefitTxnStatusService<CheckBenefitTxnStatusReq, CheckBenefitTxnStatusRes>
    {

    }

    public class CheckBenefitTxnStatusService<T, R> : PayLinkOperationBase<T, R>
        where T : CheckBenefitTxnStatusReq, new()
        where R : CheckBenefitTxnStatusRes, new()
    {
        #region Fields
        /// <summary>
        /// Set only when the request has a MerchantId. Otherwise it keeps its current value, which
        /// is null on a new instance and is then what the background job receives.
        /// </summary>
        private Common.DbPropertyLayer.Merchant transactionMerchant = null;
        #endregion //Fields

        #region Methods

        #region IOperation Members

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            // ExtraInfo is the lookup key for both the transaction and the benefit error, so a
            // blank value is rejected before any lookup.
            if (string.IsNullOrWhiteSpace(requestParameter.ExtraInfo))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            if (!string.IsNullOrWhiteSpace(requestParameter.MerchantId))
            {
                transactionMerchant = SOLRANEX.DBHelper.MerchantDBHelper.GetMerchantByMerchantId(Convert.ToDecimal(requestParameter.MerchantId), false);
            }
            Common.DbPropertyLayer.Transaction transaction = SOLRANEX.DBHelper.TransactionDBHelper.GetTransactionByExtraInformation(requestParameter.ExtraInfo);
            if (transaction != null)
            {
                if (!string.IsNullOrWhiteSpace(transaction.OrderId))
                {
                    int invoiceId = 0;
                    // The invoice lookup runs only for numeric order ids. Otherwise PayerName
                    // stays unset and the rest of the response is still filled.
                    if (int.TryParse(transaction.OrderId, out invoiceId))
                    {
                        OrderDetailsInqExternalReq req = new OrderDetailsInqExternalReq
                        {
                            OrderId = invoiceId
                        };
                        OrderDetailsInqExternalRes res
                            = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(req,
                            InvoiceCloudCommunicatorServices.GetInvoiceExternal,
                            RequestLanguage);
                        if (res != null)
                        {
                            responseParameter.PayerName = res.PayerName;
                        }
                    }
                }

                responseParameter.Date = transaction.Date;
                // A null date becomes DateTime.MinValue, which formats as "010101000000". A real
                // date at 14:05:09 on the 3rd of March 2024 gives "240303140509".
                responseParameter.TxnDate = Convert.ToString(transaction.Date.GetValueOrDefault().ToString("yyMMddHHmmss"));
                // The reported amount is the sum of amount, fee and tip, each converted to int,
                // with a missing fee or tip counted as zero.
                responseParameter.AmountTrxn = Convert.ToInt32(transaction.Amount) + Convert.ToInt32(transaction.FeeAmount.GetValueOrDefault()) + Convert.ToInt32(transaction.TipAmount.GetValueOrDefault());
                responseParameter.SystemTxnId = Convert.ToString(transaction.ID);
                responseParameter.SystemReference = transaction.ID;
                responseParameter.PaidThrough = SupportChannel.PayLink.ToString();
                responseParameter.MerchantReference = transaction.URN;
                // Both ids take the RRN as text when it is present, and ExternalReceiptNo when it
                // is null.
                responseParameter.ExternalTxnId = responseParameter.NetworkReference = (transaction.RRN == null ? transaction.ExternalReceiptNo : (transaction.RRN).ToString());
                responseParameter.IsPaid = transaction.ResponseCode == (int)TransactionResponseStatus.Success;
                responseParameter.Success = true;
            }
            else
            {
                // new Guid throws a FormatException when ExtraInfo is not in GUID form.
                Common.DbPropertyLayer.BenefitError canceledBenPayError = SOLRANEX.DBHelper.BenefitErrorDBHelper.GetBenefitError(new Guid(requestParameter.ExtraInfo));
                if (canceledBenPayError != null)
                {
                    responseParameter.Message = canceledBenPayError.Error;
                    responseParameter.Success = false;
                }
                else
                {
                    responseParameter.Message = "Transaction was canceled by user.";
                    responseParameter.Success = false;
                    // Hangfire captures the argument values when the job is queued and runs
                    // ShadowBalanceFail later, outside this request.
                    Hangfire.BackgroundJob.Enqueue(() => ShadowBalanceFail(transactionMerchant, requestParameter.TerminalId, requestParameter.Amount, requestParameter.Currency));
                }
            }
        }

        /// <summary>
        /// Converts the string amount with the currency's decimal fraction and reports an AddValue
        /// shadow balance failure for the merchant and terminal. The currency string must parse as
        /// an int and the amount as a decimal, or the conversion throws; any exception is logged
        /// and rethrown.
        /// </summary>
        public void ShadowBalanceFail(Common.DbPropertyLayer.Merchant merchant, string terminalId, string amount, string currency)
        {
            try
            {
                int currencyDecimal = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(currency));
                ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
                validateShadowBalance.ShadowBalanceFail(new Common.Message.BalanceManagement.ValidateShadowBalanceReq
                {
                    CurrentMerchant = merchant,
                    TxnAmount = SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(Convert.ToDecimal(amount), currencyDecimal).ToString(),
                    TerminalId = terminalId,
                    TxnTypeId = (int)TransactionType.AddValue,
                    IsShadowUpdated = true,
                    CurrencyId = Convert.ToInt32(currency)
                });
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                throw ex;
            }
        }

        #endregion //IOperation Members

        #endregion //Methods

    }//End of Class  

}//End of Namespace
