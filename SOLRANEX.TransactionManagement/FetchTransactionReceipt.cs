/*
 * Builds the receipt response for one transaction. It loads the stored receipt by TransId and adds
 * the currency's decimal fraction. When the merchant exists, it also adds the host message format,
 * a localized transaction type name, a refund-button status and, optionally, the remaining
 * refundable amount. The refund-button status is set in two stages: an NPG sale check, then a
 * Redemption/Purchase check that overwrites it when that branch is entered. The local
 * needsToInquiry flag carries the Authorization case forward so that the remaining-amount step is
 * skipped. The loaded receipt object itself is returned, so the HasToken flag set here reaches the
 * caller.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using Common.Message.SystemMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System.Collections.Generic;
using System.Linq;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.TransactionManagement
{
    #region Legacy

    /// <summary>
    /// Fixes the generic operation to the concrete receipt request and response types so it can be
    /// created without type arguments; the JsonNetFilter attribute is applied on this class only.
    /// </summary>
    [JsonNetFilter]
    public class FetchTransactionReceipt : FetchTransactionReceipt<FetchTransactionReceiptReq, FetchTransactionReceiptRes>
    {
        public FetchTransactionReceipt() : base()
        {
        }
    }

    #endregion Legacy

    /// <summary>
    /// Fetches the transaction receipt.
    /// </summary>
    public class FetchTransactionReceipt<T, R> : TransformOperationBase<T, R>
        where T : FetchTransactionReceiptReq, new()
        where R : FetchTransactionReceiptRes, new()
    {
        #region Public Overrides Methods

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A null receipt skips all enrichment, and the response still ends with a null Receipt
            // marked Success.
            TransactionReceipt receipt = TransactionDBHelper.GetTransactionReceipt(requestParameter.TransId);
            if (receipt != null)
            {

                // Set before the merchant check, so it is returned even when the merchant lookup
                // fails; it is reused below to convert the remaining refund amount.
                int decimalFraction = CurrencyManagement.GetDecimalFraction(receipt.CurrencyId);
                responseParameter.DecimalFraction = decimalFraction;

                Merchant merchant = MerchantDBHelper.GetMerchant(receipt.MerchantRefId, true);
                if(merchant != null)
                {
                    string hostFormat = string.Empty;
                    // The host is looked up in the in-memory host list by HostRefId; when none
                    // matches, MessageFormat goes out empty and HasToken is left untouched.
                    HostsCommunicator host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == receipt.HostRefID);

                    if(host != null)
                    {
                        hostFormat = host.MessageFormat.ToString();

                        if(host.MessageFormat == MessageFormat.DigitalWalletAccess || host.MessageFormat == MessageFormat.NationalPaymentGateway || 
                            host.MessageFormat == MessageFormat.Konnect)
                        {
                            receipt.HasToken = true;
                        }
                    }

                    #region NeedsToInquiry
                    // Stays true for every transaction type except Authorization, which clears it
                    // below.
                    bool needsToInquiry = true;
                    #endregion NeedsToInquiry
                    
                    #region TransactionTypeName
                    responseParameter.TransactionTypeName = CacheManager.Instance.WrapTransactionTypeName(receipt.TxnTypeId, this.RequestLanguage);
                    #endregion TransactionTypeName

                    responseParameter.MessageFormat = hostFormat;

                    #region RefundButton
                    // This database host lookup is separate from the in-memory communicator lookup
                    // above, and only its HostId is used.
                    Host hostObj = HostsDBHelper.GetHost(receipt.HostRefID);
                    if(hostObj != null)
                    {
                        // An NPG sale whose AMS record exists and is unsettled yields
                        // VendorRefund; a missing or settled record leaves RefundButton at its
                        // default.
                        if (hostObj.HostId == NPGConstants.NPGHostId && receipt.TxnTypeId == (int)TransactionCode.Sale)
                        {
                            AMSTransactions amsTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(receipt.Id);
                            if (amsTransaction != null && !amsTransaction.IsSettled)
                            {
                                responseParameter.RefundButton = (int)Req_RefundButtonStatus.VendorRefund;
                            }
                        }
                    }

                    // When this branch is entered it assigns RefundButton unconditionally,
                    // replacing any value from the NPG check above.
                    if (receipt.TxnTypeId == (int)TransactionCode.Redemption || receipt.TxnTypeId == (int)TransactionCode.Purchase)
                    {
                        int refundButton = (int)Req_RefundButtonStatus.HostRefund;

                        if (receipt.TxnTypeId == (int)TransactionCode.Purchase)
                        {
                            refundButton = (int)Req_RefundButtonStatus.VoidPurchase;
                        }
                        else if (!bool.Parse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsEnableOfflineRefundNPS, merchant.BankId.GetValueOrDefault())))
                        {
                            // Reached when the bank's IsEnableOfflineRefundNPS value parses to
                            // false; bool.Parse throws on text that is not a boolean, which ends
                            // Execute. A receipt Id at or below the last settled transaction id is
                            // limited to void. For example, LastTransactionId 500 with receipt Id
                            // 480 gives OnlyVoidRefund, while Id 520 keeps HostRefund.
                            NPSSettlement nPSSettlement = NPSSettlementDBHelper.GetNPSSettlementGetLastPerBank(merchant.BankId.GetValueOrDefault());
                            if (nPSSettlement != null && receipt.Id <= nPSSettlement.LastTransactionId)
                            {
                                refundButton = (int)Req_RefundButtonStatus.OnlyVoidRefund;
                            }
                        }
                        else
                        {
                            // With offline refund enabled, the same settled-transaction test gives
                            // RefundByTokenOnly instead.
                            NPSSettlement nPSSettlement = NPSSettlementDBHelper.GetNPSSettlementGetLastPerBank(merchant.BankId.GetValueOrDefault());
                            if (nPSSettlement != null && receipt.Id <= nPSSettlement.LastTransactionId)
                            {
                                refundButton = (int)Req_RefundButtonStatus.RefundByTokenOnly;
                            }
                        }

                        responseParameter.RefundButton = refundButton;
                    }            
                    else if (receipt.TxnTypeId == (int)TransactionCode.Authorization)
                    {
                        // Authorization receipts get no refund button, and the remaining-amount
                        // step is skipped for them.
                        needsToInquiry = false;
                    }
                    #endregion RefundButton

                    #region RemainingRefundAmount

                    if (needsToInquiry && requestParameter.ShowRemainingRefundAmount)
                    {
                        if (SysConfigurationManager.EnableMultiRefundTransactionPerBank(merchant.BankId.GetValueOrDefault()))
                        {
                            // Worked example: Amount 10000, TipAmount 500 and a null FeeAmount
                            // give 10500. With 3000 already refunded and a shadow RunningDR of
                            // 1000, 6500 remains before conversion.
                            decimal txnAmount = receipt.Amount + receipt.TipAmount.GetValueOrDefault() + receipt.FeeAmount.GetValueOrDefault();
                            decimal remainingRefundAmount = txnAmount -
                                TransactionDBHelper.GetTotalAmountRefundForTransaction(receipt.Id);

                            RefundShadowBalance refundShadowBalance = RefundShadowBalanceDBHelper.GetRefundShadowBalance(receipt.Id);

                            // Without a shadow balance row nothing more is deducted.
                            remainingRefundAmount -= refundShadowBalance != null ? refundShadowBalance.RunningDR : decimal.Zero;

                            responseParameter.RemainingRefundAmount = AmountConverter.ConvertFromPiaster(remainingRefundAmount, decimalFraction);
                        }
                    }
                    #endregion RemainingRefundAmount
                }
            }

            // Assigned outside both null checks, so it carries null when no receipt was found.
            responseParameter.Receipt = receipt;
            responseParameter.Success = SuccessEnum.Success;
        }

        #endregion Public Overrides Methods
    }
}
