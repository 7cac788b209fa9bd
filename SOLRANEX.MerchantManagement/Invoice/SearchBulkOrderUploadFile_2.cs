/*
 * Searches a merchant's uploaded bulk-order files in the local database and, when asked, also
 * produces an export of the results. ValidateRequest requires a request and a non-zero merchant
 * id. Execute runs the search on a background task that fills the response list and total count.
 */
#region using directives
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System.Linq;
using System.Threading.Tasks;
#endregion

namespace SOLRANEX.MerchantManagement.Invoice
{
    #region SearchBulkOrderUploadFile
    public class SearchBulkOrderUploadFile<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkOrderUploadFileReq, new()
        where R : SearchBulkOrderUploadFileRes, new()
    {
        #region Methods

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
            if (requestParameter.MerchantId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The search, the total count and the optional export all run inside one task and
            // share responseParameter.
            Task SearchBulkOrderDBTask = Task.Run(() =>
            {
                responseParameter.BulkOrdersUpload = BulkOrderFileDBHelper.SearchBulkOrder(requestParameter);
                if (responseParameter.BulkOrdersUpload != null && responseParameter.BulkOrdersUpload.Count > 0)
                {
                    // The first row's TotalCount is used as the total for the whole search; a null
                    // or empty result leaves TotalCount at its default.
                    responseParameter.TotalCount = responseParameter.BulkOrdersUpload.First().TotalCount;
                }
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });


            // For ordinary searches Execute blocks until the task finishes, so the results are in
            // place before Success is set, and task errors surface here wrapped in an
            // AggregateException. For exports it returns at once with Success set while the search
            // and export continue in the background.
            if (!requestParameter.IsForExport)
                SearchBulkOrderDBTask.Wait();

            responseParameter.Success = Framework.Definitions.SuccessEnum.TRUE;
        }

        #endregion

    }
    #endregion
}
