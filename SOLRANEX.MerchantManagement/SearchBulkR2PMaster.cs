/*
 * Runs a bulk R2P master search through the database helper and copies the returned rows into the
 * response.
 */
using SOLRANEX.DBHelper;
using Common.Message.MerchantMessages;
using Framework.Core;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class SearchBulkR2PMaster : SearchBulkR2PMaster<SearchBulkR2PMasterReq, SearchBulkR2PMasterRes>
    {
    }
    public class SearchBulkR2PMaster<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkR2PMasterReq, new()
        where R : SearchBulkR2PMasterRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int totalCount = 0;
            responseParameter.BulkR2PMasters = BulkR2PMasterDBHelper.SearchBulkR2PMaster(requestParameter);
            // TotalCount comes from the first row; with no rows the guard keeps First from
            // throwing and 0 is reported.
            if (responseParameter.BulkR2PMasters.Count > 0)
            {
                totalCount = responseParameter.BulkR2PMasters.First().TotalCount;
            }
            responseParameter.TotalCount = totalCount;
            // Reached only when the search call returns without throwing.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
