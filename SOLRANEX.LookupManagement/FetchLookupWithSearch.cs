/*
 * Same flow as FetchLookup, but it queries with EntityWithSearch and the request's search text
 * through LookupDBHelper.GetLookupWithSearch, and it returns the rows without any
 * environment-based removal.
 */
using Common.Message.LookupMessages;
using SOLRANEX.DBHelper;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;

namespace SOLRANEX.LookupManagement
{
    public class FetchLookupWithSearch :
        FetchLookupWithSearch<FetchLookupReq, FetchLookupRes>
    {
    }

    public class FetchLookupWithSearch<T, R> :
        TransformOperationBase<T, R>
        where T : FetchLookupReq, new()
        where R : FetchLookupRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // SearchTxt takes the final argument slot where GetLookup receives GovernorateId, so
            // no governorate filter is passed here.
            responseParameter.Lookup = LookupDBHelper.GetLookupWithSearch(
                requestParameter.EntityWithSearch, requestParameter.BankId, requestParameter.MerchantRefId, requestParameter.MerchantBranchId,
                requestParameter.CountryId, requestParameter.StateId, requestParameter.TerminalTypeId,
                requestParameter.InvetoryAllowed, requestParameter.SupportChannel, requestParameter.Language,
                requestParameter.IsSuspend, requestParameter.mVisaBin,requestParameter.IsAggregator,requestParameter.IsYallaPay, requestParameter.SearchTxt);
            // Success is set even when the helper returns null.
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
