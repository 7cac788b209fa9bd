/*
 * Binds the generic SavePayLinkOrder operation to the concrete SavePayLinkOrderReq and
 * SavePayLinkOrderRes message types, so callers can use it without naming type arguments.
 */
#region using directives
using Framework.Core;
using SOLRANEX.DBHelper;
using Common.DbPropertyLayer;
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Manager;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using SOLRANEX.HostsCommunicatorEngine;
using System.Transactions;
#endregion

namespace SOLRANEX.MerchantManagement.Invoice
{
    #region SavePayLinkOrder

    public class SavePayLinkOrder : SavePayLinkOrder<SavePayLinkOrderReq, SavePayLinkOrderRes>
    {
    }
    #endregion
}
