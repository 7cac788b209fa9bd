using System;
using System.Collections.Generic;
using System.Globalization;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class PushPaymentOrderService : PushPaymentOrderService<PushPaymentOrderReq, PushPaymentOrderRes>
    {
    }

    /// <summary>
    /// Pushes an order to the merchant's terminal for payment: a NEW PushPaymentOrder of the amount (above zero, in a
    /// currency of the list; the bank's DefaultCurrency where none is named) until its expiry (in the future;
    /// PushOrderDefaultValidityHours where none is named), which the terminal's sale pays by its PushOrderId. The
    /// secure hash also covers the amount
    /// </summary>
    public class PushPaymentOrderService<T, R> : PayLinkOperationBase<T, R>
        where T : PushPaymentOrderReq, new()
        where R : PushPaymentOrderRes, new()
    {
        protected override Dictionary<string, string> GetSecureHashData(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.Amount, requestParameter.Amount.ToString("0.00", CultureInfo.InvariantCulture) } };
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            if (requestParameter.Amount <= 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidAmount);
            }
            int currency = requestParameter.Currency > 0 ? requestParameter.Currency
                : Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.GetValueOrDefault())?.ParamValue);
            if (CacheManager.Instance.CurrencyList.Find(c => c.Id == currency) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.CurrencyCodeNotValid);
            }
            var expiry = requestParameter.ExpiryDateTime ?? DateTime.Now.AddHours(PayLinkOrderConstants.PushOrderDefaultValidityHours);
            if (expiry <= DateTime.Now)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidDateExpiration);
            }

            var pushOrder = new PushPaymentOrder
            {
                MerchantRefId = requestMerchant.MerchantRefId,
                NodeId = requestTerminal.NodeId,
                Status = PushPaymentOrderEnums.PushOrderStatus.NEW,
                Amount = requestParameter.Amount,
                CurrencyId = currency,
                MerchantReference = requestParameter.MerchantReference,
                CreationTime = DateTime.Now,
                ExpiryDateTime = expiry
            };
            PushPaymentOrderDBHelper.SavePushPaymentOrder(pushOrder);
            responseParameter.PushOrderId = pushOrder.Id;
            responseParameter.ExpiryDateTime = pushOrder.ExpiryDateTime;
            responseParameter.Success = true;
        }
    }
}
