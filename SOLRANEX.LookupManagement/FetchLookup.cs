/*
 * Loads the lookup entries for the requested entity through LookupDBHelper.GetLookup, passing on
 * every filter from the request, and stores them on the response. Outside the production
 * environment, for the BenefitType entity, it removes the entry whose value is "105". The
 * non-generic class fixes the types to FetchLookupReq and FetchLookupRes.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Message.LookupMessages;
using SOLRANEX.DBHelper;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System.Linq;

namespace SOLRANEX.LookupManagement
{
    public class FetchLookup : FetchLookup<FetchLookupReq, FetchLookupRes>
    {
    }

    public class FetchLookup<T, R> :
        TransformOperationBase<T, R>
        where T : FetchLookupReq, new()
        where R : FetchLookupRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Lookup = LookupDBHelper.GetLookup(
                requestParameter.Entity, requestParameter.BankId, requestParameter.MerchantRefId, requestParameter.MerchantBranchId,
                requestParameter.CountryId, requestParameter.StateId, requestParameter.TerminalTypeId,
                requestParameter.InvetoryAllowed, requestParameter.SupportChannel, requestParameter.Language,
                requestParameter.IsSuspend, requestParameter.mVisaBin, requestParameter.IsAggregator, requestParameter.IsYallaPay, requestParameter.GovernorateId);
            // A null result skips the filtering and leaves Lookup null, yet Success is still set
            // below.
            if (responseParameter.Lookup != null)
            {
                // Both names are upper-cased, so the environment check ignores case.
                if (SOLRANEX_App_GlobalResources.EnvironmentName.ToUpper() != EnvironmentName.Production.ToString().ToUpper() && requestParameter.Entity == LookupEntities.BenefitType)
                {
                    // FirstOrDefault finds only the first match, so any duplicate "105" entries
                    // stay in the list.
                    Lookup lookup = responseParameter.Lookup.FirstOrDefault(x => x.Value == "105");
                    if (lookup != null)
                    {
                        responseParameter.Lookup.Remove(lookup);
                    }
                }
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
