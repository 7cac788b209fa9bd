/*
 * Refunds a card payment in four steps: FillIsRefund marks the operation as a refund,
 * GetSecureHashData adds the refund's own fields to the hash check, ExecuteInternal checks the
 * payment and the amount left, then it sends a 0200 message through ExecuteTransaction. The answer
 * is mapped back into the response. A declined answer is reported in the response with Success
 * false rather than thrown; only an absent answer throws.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Refunds an approved card payment of the request's merchant, at most what is left of it: the refund (processing code
    /// 200000) goes to the payment's host as ExecuteTransaction sends a web request, naming the payment as its original.
    /// The secure hash also covers the system reference and the amount
    /// </summary>
    public class RefundTransactionService : PayLinkCardOperationBase<ConfirmRefundTransferPayLinkReq, ConfirmRefundTransferPayLinkRes>
    {
        /// <summary>
        /// Sets the inherited IsRefund flag for this operation; nothing else is changed here.
        /// </summary>
        protected override void FillIsRefund(ConfirmRefundTransferPayLinkReq requestParameter)
        {
            IsRefund = true;
        }

        /// <summary>
        /// SystemReference goes under its property name and the amount under the AmountTrxn
        /// constant, with the amount string taken exactly as sent, which may be empty.
        /// </summary>
        protected override Dictionary<string, string> GetSecureHashData(ConfirmRefundTransferPayLinkReq requestParameter)
        {
            return new Dictionary<string, string>
            {
                { nameof(requestParameter.SystemReference), requestParameter.SystemReference.ToString() },
                { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn }
            };
        }

        protected override void ExecuteInternal(ConfirmRefundTransferPayLinkReq requestParameter, ConfirmRefundTransferPayLinkRes responseParameter)
        {
            // MerchantTransaction looks the payment up by the system and network references for
            // the request's merchant.
            var payment = MerchantTransaction(requestParameter.SystemReference, requestParameter.NetworkReference);
            var host = payment.HostRefId.HasValue ? HostsDBHelper.GetHost(payment.HostRefId.Value) : null;
            // The cached type list is checked so that a payment which is itself a refund can never
            // be refunded again.
            var paymentType = CacheManager.Instance.TransactionTypesList.Find(t => t.TransactionTypeId == payment.TxnTypeId);
            if (host == null || !host.HostId.HasValue || payment.ResponseCode != (int)TransactionResponseStatus.Success || paymentType == null || paymentType.IsRefund)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionIsNotValidToRefund);
            }
            // What is left is the paid amount minus every refund already recorded: 100 paid with
            // 30 refunded leaves 70.
            var left = payment.Amount.GetValueOrDefault() - TransactionDBHelper.GetTotalAmountRefundForTransaction(payment.ID);
            // An empty amount refunds all that is left; with 70 left, 70 is refunded, while a
            // request for 80 fails the next check.
            var amount = string.IsNullOrWhiteSpace(requestParameter.AmountTrxn) ? left : decimal.Parse(requestParameter.AmountTrxn);
            if (amount <= 0 || amount > left)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionAmountError);
            }
            // The refund reuses the payment's terminal, currency, RRN, card holder and URN, and
            // links to it through OriginalTransactionId.
            var answer = new ExecuteTransaction { AllowAnonymous = true }.ExecuteOperation(new ExecuteTransactionReq
            {
                MessageTypeID = MessageTypeConstants.MT0200,
                ProcessingCode = ProcessingCodeConstants.PC200000,
                AmountTrxn = amount.ToString("0"),
                CurrencyCodeTrxn = Convert.ToString(payment.CurrencyId),
                CardAcceptorIDcode = requestMerchant.MerchantId.ToString("0"),
                CardAcceptorTerminalID = payment.TerminalId.ToString("0"),
                HostID = host.HostId.Value,
                DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss"),
                SystemTraceNr = NextTraceNr(),
                TransactionNo = Convert.ToString(payment.RRN),
                OriginalTransactionId = payment.ID,
                CardHolderName = payment.CardHolderName,
                MerchantReference = payment.URN,
                RefundReason = requestParameter.RefundReason,
                RefundSource = (int)RefundSource.OnlineRefund,
                IsWebRequest = true
            });
            // A null answer means the host was not reached, so this throws a system error instead
            // of a declined response.
            if (answer == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            responseParameter.OriginalSystemReference = payment.ID;
            responseParameter.SystemReference = answer.SystemReference;
            responseParameter.AuthCode = answer.ApprovalCode;
            // The network reference prefers the host's transaction number and falls back to the
            // retrieval reference.
            responseParameter.NetworkReference = answer.TransactionNo ?? answer.RetrievalRefNr;
            responseParameter.Success = Approved(answer);
            // A declined refund's message falls back from MWMessage to Message to ActionCode.
            responseParameter.Message = Approved(answer) ? TransactionResponseStatus.Success.ToString() : answer.MWMessage ?? answer.Message ?? answer.ActionCode;
        }
    }
}
