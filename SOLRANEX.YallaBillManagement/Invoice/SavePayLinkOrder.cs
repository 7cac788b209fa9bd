/*
 * Binds the generic SavePayLinkOrder operation to the save-pay-link request and response message
 * types, named with their full namespace; the empty body means all behavior is inherited.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using Framework.Manager;
using SOLRANEX.Utilities;
using System.Web;
using Common.DbPropertyLayer;
using Newtonsoft.Json;

namespace SOLRANEX.YallaBillManagement.Invoice
{
    public class SavePayLinkOrder : SavePayLinkOrder<Common.Message.YallaBillMessages.InvoiceCloudMessages.SavePayLinkOrderReq, Common.Message.YallaBillMessages.InvoiceCloudMessages.SavePayLinkOrderRes>
    {
    }
}
