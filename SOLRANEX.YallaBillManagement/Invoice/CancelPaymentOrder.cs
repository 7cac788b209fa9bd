/*
 * Binds the generic CancelPaymentOrder operation to the CancelPaymentOrderReq and
 * CancelPaymentOrderRes message types.
 */
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using Framework.Core;

namespace SOLRANEX.YallaBillManagement.Invoice
{
    public class CancelPaymentOrder : CancelPaymentOrder<CancelPaymentOrderReq, CancelPaymentOrderRes>
    {
    }
}
