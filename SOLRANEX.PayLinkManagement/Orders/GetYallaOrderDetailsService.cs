using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class GetYallaOrderDetailsService : GetYallaOrderDetailsService<OrderDetailsInqReq, OrderDetailsInqRes>
    {
    }

    /// <summary>
    /// The order of a Yalla code (OrderYallaCodeService) as the pay-link page shows it (FetchOrderDetails): the code must
    /// be one of the request's merchant (InvalidYallaCode otherwise)
    /// </summary>
    public class GetYallaOrderDetailsService<T, R> : SOLRANEX.YallaBillManagement.Invoice.FetchOrderDetailsService<T, R>
        where T : OrderDetailsInqReq, new()
        where R : OrderDetailsInqRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);
            var code = string.IsNullOrWhiteSpace(requestParameter.YallaCode) ? null : OrderYallaCodeDBHelper.GetOrderYallaCode(requestParameter.YallaCode.Trim());
            if (code == null || merchant == null || code.MerchantRefId != merchant.MerchantRefId)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.InvalidYallaCode);
            }
            requestParameter.Id = code.OrderId;
            base.Execute(requestParameter, responseParameter);
        }
    }
}
