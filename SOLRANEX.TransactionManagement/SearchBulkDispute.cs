/*
 * Three read-only operations share one shape: Execute fetches rows through a DB helper, puts them
 * on the response, sets TotalCount from the list it got and marks success. Each generic class does
 * the work. Its empty non-generic subclass fixes the request and response message types. The lists
 * are chosen by the caller's bank, by a bulk dispute file id or by a withdrawal history id.
 */
using Common.Message.TransactionMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// The bulk dispute files uploaded (ValidateBulkDispute), newest first
    /// </summary>
    public class SearchBulkDisputeMaster : SearchBulkDisputeMaster<SearchBulkDisputeMasterReq, SearchBulkDisputeMasterRes>
    {
    }
    /// <summary>
    /// The type constraints let derived request or response messages reuse this Execute unchanged.
    /// </summary>
    public class SearchBulkDisputeMaster<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkDisputeMasterReq, new()
        where R : SearchBulkDisputeMasterRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The caller's bank id is the only filter passed to the search.
            responseParameter.BulkDisputeMasters = BulkDisputeMasterDBHelper.SearchBulkDisputeMaster(requestParameter.CurrentUserBankId);
            // TotalCount is the size of the list just fetched, not a figure from a separate query,
            // so it always matches what the response carries.
            responseParameter.TotalCount = responseParameter.BulkDisputeMasters.Count;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }

    /// <summary>
    /// The rows of a bulk dispute file with their validation and insertion messages
    /// </summary>
    public class SearchBulkDisputeDetails : SearchBulkDisputeDetails<SearchBulkDisputeDetailsReq, SearchBulkDisputeDetailsRes>
    {
    }
    public class SearchBulkDisputeDetails<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkDisputeDetailsReq, new()
        where R : SearchBulkDisputeDetailsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The header row and the detail rows are read with the same id, so the response shows
            // the file beside its own rows.
            responseParameter.BulkDisputeMaster = BulkDisputeMasterDBHelper.GetBulkDisputeMaster(requestParameter.BulkDisputeMasterId);
            responseParameter.BulkDisputeDetails = BulkDisputeDetailsDBHelper.GetBulkDisputeDetailsByBulkDisputeMasterId(requestParameter.BulkDisputeMasterId);
            responseParameter.TotalCount = responseParameter.BulkDisputeDetails.Count;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }

    /// <summary>
    /// The sub-merchants' amounts of an aggregator's withdrawal (AggMerchantWithdrawal)
    /// </summary>
    public class SearchWithdrawalHistoryDetails : SearchWithdrawalHistoryDetails<SearchWithdrawalHistoryDetailsReq, SearchWithdrawalHistoryDetailsRes>
    {
    }
    public class SearchWithdrawalHistoryDetails<T, R> : TransformOperationBase<T, R>
        where T : SearchWithdrawalHistoryDetailsReq, new()
        where R : SearchWithdrawalHistoryDetailsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // As above, TotalCount mirrors the length of the returned list.
            responseParameter.WithdrawalHistoryDetails = WithdrawalHistoryDetailsDBHelper.GetWithdrawalHistoryDetails(requestParameter.WithdrawalHistoryId);
            responseParameter.TotalCount = responseParameter.WithdrawalHistoryDetails.Count;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
