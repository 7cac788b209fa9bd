/*
 * Returns the cached states whose country id matches the request's, without needing a terminal.
 */
using System.Linq;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The states (cities) of a country (as the host caches them)
    /// </summary>
    public class GetCountryStateService : MerchantAppOperationBase<GetCountryStateReq, GetCountryStateRes>
    {
        protected override bool WithoutTerminal { get { return true; } }

        protected override void ExecuteInternal(GetCountryStateReq requestParameter, GetCountryStateRes responseParameter)
        {
            // An unknown or unset country id matches nothing and yields an empty list, not an
            // error.
            responseParameter.States = CacheManager.Instance.StateList.Where(s => s.CountryId == requestParameter.CountryId).ToList();
            responseParameter.Success = true;
        }
    }
}
