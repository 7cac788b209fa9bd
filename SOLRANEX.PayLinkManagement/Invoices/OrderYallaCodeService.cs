using System;
using System.Security.Cryptography;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.CubeManagement.Invoice;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class OrderYallaCodeService : OrderYallaCodeService<OrderYallaCodeRequest, OrderYallaCodeRespons>
    {
    }

    /// <summary>
    /// The Yalla code of a pay-link order of the merchant's terminal that is not paid (Invalid payment order id where the
    /// invoice cloud has none of the terminal): the short code (eight random digits, one an order, kept in
    /// OrderYallaCode) that its payer opens (GetYallaOrderDetails) and pays it by (PayYallaCodeOrder)
    /// </summary>
    public class OrderYallaCodeService<T, R> : PayLinkOperationBase<T, R>
        where T : OrderYallaCodeRequest, new()
        where R : OrderYallaCodeRespons, new()
    {
        private const int CodeDigits = 8;

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, requestMerchant, requestTerminal, RequestLanguage);
            var code = OrderYallaCodeDBHelper.GetOrderYallaCodeByOrderId(order.Id);
            if (code == null)
            {
                if (order.OrderStatusId != (int)ExternalOrderOrderStatus.Unpaid)
                {
                    throw new SOLRANEXBusinessException(string.Format(MwServerConstants.InvalidOrder, order.OrderStatus));
                }
                code = new OrderYallaCode { OrderId = order.Id, MerchantRefId = requestMerchant.MerchantRefId, TerminalNodeId = requestTerminal.NodeId, CreationTime = DateTime.Now };
                do
                {
                    code.YallaCode = NewCode();
                }
                while (OrderYallaCodeDBHelper.GetOrderYallaCode(code.YallaCode) != null);
                OrderYallaCodeDBHelper.SaveOrderYallaCode(code);
            }
            responseParameter.OrderId = order.Id;
            responseParameter.YallaCode = code.YallaCode;
            responseParameter.Success = true;
        }

        private static string NewCode()
        {
            var bytes = new byte[4];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return (BitConverter.ToUInt32(bytes, 0) % (uint)Math.Pow(10, CodeDigits)).ToString("D" + CodeDigits);
        }
    }
}
