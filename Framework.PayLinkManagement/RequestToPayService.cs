using System.Linq;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Definitions;

namespace Framework.PayLinkManagement
{
    public class RequestToPayService : RequestToPayService<RequestToPayReq, RequestToPayRes>
    {
    }

    /// <summary>
    /// A request to pay from the merchant's terminal to a customer's wallet (its mobile): R2P, as the merchant's SendR2P
    /// sends it (a wallet merchant's request carries the QR code of its payment, a MoMo Pay merchant's goes to MoMo Pay),
    /// for the merchant and terminal that the pay-link checks let in
    /// </summary>
    public class RequestToPayService<T, R> : PayLinkOperationBase<T, R>
        where T : RequestToPayReq, new()
        where R : RequestToPayRes, new()
    {
        protected override void CheckRequiredFields(T requestParameter)
        {
            if (requestParameter.AmountTrxn <= 0)
            {
                errors.Add(nameof(requestParameter.AmountTrxn));
            }
            if (string.IsNullOrWhiteSpace(requestParameter.MobileNumber))
            {
                errors.Add(nameof(requestParameter.MobileNumber));
            }
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var sent = new R2PService().ExecuteOperation(new R2PReq
            {
                AmountTrxn = requestParameter.AmountTrxn,
                Currency = requestParameter.Currency,
                MobileNumber = requestParameter.MobileNumber,
                MerchantReference = requestParameter.MerchantReference,
                BillNumber = requestParameter.BillNumber,
                PurposeOfTransaction = requestParameter.PurposeOfTransaction,
                TerminalId = requestTerminal.TerminalId.ToString("0"),
                MerchantId = requestMerchant.MerchantId.ToString("0"),
                IsMoMoPay = requestMerchant.IsMoMoPay && requestMerchant.MomoPayAccountId.HasValue,
                MomoPayAccountId = requestMerchant.MomoPayAccountId,
                CurrentUserBankId = requestMerchant.BankId,
                MerchantRefId = requestMerchant.MerchantRefId,
                TerminalNodeId = requestTerminal.NodeId
            });
            if (sent.Success != SuccessEnum.Success)
            {
                throw new SOLRANEXBusinessException(sent.Errors != null && sent.Errors.Any() ? string.Join(",", sent.Errors) : sent.Message ?? sent.Success.ToString());
            }
            responseParameter.ISOQR = sent.ISOQR;
            responseParameter.TxnId = sent.TxnId;
            responseParameter.MerchantReference = sent.MerchantReference;
            responseParameter.MoMoPayR2PRef = sent.MoMoPayR2PRef;
            responseParameter.Message = sent.Message;
            responseParameter.Success = true;
        }
    }
}
