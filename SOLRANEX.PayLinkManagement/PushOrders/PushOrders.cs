using System;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The orders pushed to a merchant's terminal (PushPaymentOrder), which the terminal's sale pays by its PushOrderId
    /// (ExecuteTransaction checks it waits, NEW and not expired, and marks it Paid)
    /// </summary>
    public static class PushOrders
    {
        /// <summary>
        /// The push order of the merchant's terminal with the id, else InvalidPushOrderId
        /// </summary>
        public static PushPaymentOrder GetTerminalPushOrder(long pushOrderId, Merchant merchant, Terminal terminal)
        {
            var pushOrder = pushOrderId > 0 ? PushPaymentOrderDBHelper.PushOrderDetail(pushOrderId, merchant.MerchantRefId, terminal.NodeId) : null;
            if (pushOrder == null)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.InvalidPushOrderId);
            }
            return pushOrder;
        }

        /// <summary>
        /// The push order's status: a NEW order past its expiry is Expired, as a sale finds it
        /// </summary>
        public static string Status(PushPaymentOrder pushOrder)
        {
            return pushOrder.Status == PushPaymentOrderEnums.PushOrderStatus.NEW && pushOrder.ExpiryDateTime < DateTime.Now ? "Expired" : pushOrder.Status.ToString();
        }

        public static void Fill(PushOrderDetailsRes response, PushPaymentOrder pushOrder)
        {
            response.PushOrderId = pushOrder.Id;
            response.Amount = pushOrder.Amount;
            response.Currency = pushOrder.CurrencyId;
            response.MerchantReference = pushOrder.MerchantReference;
            response.Status = Status(pushOrder);
            response.ExpiryDateTime = pushOrder.ExpiryDateTime;
            response.CreationTime = pushOrder.CreationTime;
            response.TxnId = pushOrder.TxnId;
        }
    }
}
