/*
 * Captures an earlier authorization of the request merchant. GetSecureHashData adds the system
 * reference and the amount to the secure hash. ExecuteInternal finds the authorization through
 * MerchantTransaction, chooses the amount, and runs CaptureTransactionBase with the
 * authorization's id and URN and the request terminal. A failed capture becomes a business
 * exception; a successful one has its references copied into the response.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.Framework.core;
using Framework.Core;
using Framework.Definitions;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Captures an authorization of the request's merchant: CaptureTransactionBase sends the capture of its order to its host
    /// (the authorized amount, or less). The secure hash also covers the system reference and the amount
    /// </summary>
    public class CaptureService : PayLinkCardOperationBase<CaptureReq, CaptureRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(CaptureReq requestParameter)
        {
            return new Dictionary<string, string>
            {
                { nameof(requestParameter.SystemReference), requestParameter.SystemReference.ToString() },
                { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn }
            };
        }

        protected override void ExecuteInternal(CaptureReq requestParameter, CaptureRes responseParameter)
        {
            var authorization = MerchantTransaction(requestParameter.SystemReference, requestParameter.NetworkReference);
            // An empty AmountTrxn captures the whole authorized amount, with a null Amount giving
            // 0. Any other text is parsed as a decimal, and text that is not a number makes
            // decimal.Parse throw.
            var amount = string.IsNullOrWhiteSpace(requestParameter.AmountTrxn) ? authorization.Amount.GetValueOrDefault() : decimal.Parse(requestParameter.AmountTrxn);
            // The authorization's ID is cast to int for the capture request, and its URN is passed
            // as the merchant reference.
            var capture = new CaptureTransactionBase().ExecuteOperation(new CaptureTransactionBaseReq
            {
                TransactionId = (int)authorization.ID,
                TerminalId = requestTerminal.TerminalId,
                Amount = amount,
                MerchantReference = authorization.URN,
                RequestLanguage = RequestLanguage
            });
            if (capture.Success != SuccessEnum.Success)
            {
                // The first listed error is preferred; the capture's Message is used when Errors
                // is null or empty.
                throw new SOLRANEXBusinessException(capture.Errors?.FirstOrDefault() ?? capture.Message);
            }
            responseParameter.AuthCode = capture.AuthCode;
            responseParameter.MerchantReference = capture.MerchantReference;
            responseParameter.NetworkReference = capture.NetworkReference;
            responseParameter.ReceiptNumber = capture.ReceiptNumber;
            responseParameter.SystemReference = capture.SystemReference;
            responseParameter.Message = capture.Message;
            responseParameter.Success = true;
        }
    }
}
