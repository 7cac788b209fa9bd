/*
 * Builds a request-to-pay request for a merchant terminal and passes it to R2PService, then copies
 * the outcome back into the caller's response. ValidateRequest loads the merchant and the terminal
 * into two fields and rejects bad input. Execute then reads those fields to fill the outgoing
 * R2PReq. Execute dereferences both fields without null checks, so it depends on ValidateRequest
 * having run and passed first.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Collections.Generic;
using System.Linq;

namespace Framework.MerchantManagement
{
    public class SendR2PService: SendR2P<SendR2PReq, SendR2PRes>
    {
    }
    public class SendR2P<T, R> : TransformOperationBase<T, R> where T : SendR2PReq, new() where R : SendR2PRes, new()
    {
        /// <summary>
        /// Filled by ValidateRequest and read by Execute. They hold state from one request to the
        /// next call, so one instance should serve one request at a time.
        /// </summary>
        private Merchant currentMerchant;
        private Terminal currentTerminal;
        protected override void ValidateRequest(T requestParameter)
        {
            // A null MerchantRefId becomes 0 before the lookup. Both lookups run before any check,
            // so even a request with a bad amount costs two database reads.
            this.currentMerchant = MerchantDBHelper.GetMerchant((long)requestParameter.MerchantRefId.GetValueOrDefault(), false);
            this.currentTerminal = TerminalDBHelper.GetTerminal(requestParameter.TerminalNodeId);

            // The checks run in a fixed order and the first failure wins. For example, a zero
            // amount sent with an unknown terminal reports InvalidAmount, not InvalidTerminal.
            if (requestParameter.TxnAmount <= 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidAmount);
            }
            if (this.currentTerminal == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminal);
            }
            if (string.IsNullOrWhiteSpace(requestParameter.ReceiverMobileNumber))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MobileNumberNotAvailable);
            }

            if (this.currentMerchant == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantId);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Ids are formatted with "0" so they go out as whole-number strings. IsMoMoPay is true
            // only when the merchant flag is set and a MomoPay account id is also present.
            R2PReq r2pReq = new R2PReq()
            {
                AmountTrxn = (int)requestParameter.TxnAmount,
                MobileNumber = requestParameter.ReceiverMobileNumber,
                TerminalId = this.currentTerminal.TerminalId.ToString("0"),
                MerchantId = this.currentMerchant.MerchantId.ToString("0"),
                Tip = requestParameter.TipsEnabled,
                ConvenienceFeeFixed = requestParameter.FixedConvenienceFees,
                ConvenienceFeePercentage = requestParameter.PercentageConvenienceFees,
                ConsumerMobileNumber = requestParameter.MobileNumber,
                BillNumber = requestParameter.BillNumber,
                LoyaltyNumber = requestParameter.LoyaltyNumber,
                CustomerLabel = requestParameter.CustomerLabel,
                PurposeOfTransaction = requestParameter.PurposeOfTransaction,
                TransactionReference = requestParameter.TransactionReference,
                ReceiverType = requestParameter.ReceiverType,
                PayeeNote = requestParameter.PayeeNote,
                PayerMessage = requestParameter.PayerMessage,
                IsMoMoPay = this.currentMerchant.IsMoMoPay && this.currentMerchant.MomoPayAccountId.HasValue,
                MomoPayAccountId = this.currentMerchant.MomoPayAccountId,
                CurrentUserBankId = this.currentMerchant.BankId,
                MerchantRefId = this.currentMerchant.MerchantRefId,
                TerminalNodeId = this.currentTerminal.NodeId
            };

            R2PRes r2pRes = new R2PService().ExecuteOperation(r2pReq);

            // Success and the MomoPay reference are copied in every case, even when errors are
            // reported below.
            responseParameter.Success = r2pRes.Success;
            responseParameter.MoMoPayR2PRef = r2pRes.MoMoPayR2PRef;
            // A non-empty error list from the service takes precedence. The single Message is
            // turned into an error only when that list is null or empty.
            if (r2pRes.Errors != null && r2pRes.Errors.Any())
            {
                responseParameter.Errors = r2pRes.Errors;
                return;
            }
            if (!string.IsNullOrWhiteSpace(r2pRes.Message))
            {
                responseParameter.Errors = new List<string> { r2pRes.Message };
            }
        }
    }
}
