/*
 * Stores a file record attached to a payment order, which GetOrderDetailsService later reads back
 * by order id to fill its document fields. ValidateRequest requires a request, a non-zero order id
 * and a non-empty file name and path before Execute writes the record.
 */
#region using directives
using Framework.Core;
using SOLRANEX.DBHelper;
using Common.Constants;
using Common.Exceptions;
using System.Transactions;
using Common.Message.IntegrationMessages;
using Common.DbPropertyLayer;
using Common.Constants.Resources;
using System.Web.Hosting;
using Framework.Manager;
using Common.Message.MerchantMessages.InvoiceCloudMessages;

#endregion

namespace SOLRANEX.MerchantManagement.Invoice
{
    #region SavePayLinkOrderDocument

    public class SavePayLinkOrderDocument : SavePayLinkOrderDocument<SavePayLinkOrderDocumentReq, SavePayLinkOrderDocumentRes>
    {
    }

    public class SavePayLinkOrderDocument<T, R> : TransformOperationBase<T, R>
        where T : SavePayLinkOrderDocumentReq, new()
        where R : SavePayLinkOrderDocumentRes, new()
    {

        protected override bool CheckSystemMode { get { return true; } }

        #region Methods

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
            if (requestParameter.OrderId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidConfirmPaymentOrderId);
            }
            // Both the name and the path are required. FileDescription is not checked and is saved
            // as given, including null.
            if (string.IsNullOrEmpty(requestParameter.DocumentFileName) || string.IsNullOrEmpty(requestParameter.DocumentFilePath))
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }

        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Only the database record is written here; the file at DocumentFilePath is neither
            // read nor stored by this operation.
            OrderDocumentDBHelper.SaveDocument(new OrderDocuments()
            {
                DocumentFileName = requestParameter.DocumentFileName,
                DocumentFilePath = requestParameter.DocumentFilePath,
                OrderId = requestParameter.OrderId,
                FileDescription = requestParameter.FileDescription
            });
        }

        #endregion
    }

    #endregion
}
