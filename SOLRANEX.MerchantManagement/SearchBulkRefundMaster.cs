/*
 * Returns one page of bulk refund master records with the total match count, and always reports
 * Success.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class SearchBulkRefundMaster : SearchBulkRefundMaster<SearchBulkRefundMasterReq, SearchBulkRefundMasterRes>
    {
    }

    public class SearchBulkRefundMaster<T, R> : TransformOperationBase<T, R>
            where T : SearchBulkRefundMasterReq, new()
            where R : SearchBulkRefundMasterRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int TotalCount = 0;
            responseParameter.BulkRefundMasters = BulkRefundMasterDBHelper.SearchBulkRefundMaster(requestParameter);
            if (responseParameter.BulkRefundMasters.Count > 0)
            {
                // The total comes from the first record, as each record carries the full count; an
                // empty page gives 0.
                TotalCount = responseParameter.BulkRefundMasters.First().TotalCount;
            }
            responseParameter.TotalCount = TotalCount;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
