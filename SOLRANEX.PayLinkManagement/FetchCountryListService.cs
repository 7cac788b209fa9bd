/*
 * Returns the country list held by CacheManager, with no database call.
 */
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The countries (as the host caches them)
    /// </summary>
    public class FetchCountryListService : MerchantAppOperationBase<GetCountryListReq, GetCountryListRes>
    {
        /// <summary>
        /// Returning true marks the operation as WithoutTerminal for the base class, so a request
        /// can be served without a terminal.
        /// </summary>
        protected override bool WithoutTerminal { get { return true; } }

        protected override void ExecuteInternal(GetCountryListReq requestParameter, GetCountryListRes responseParameter)
        {
            responseParameter.Countries = CacheManager.Instance.CountryList;
            responseParameter.Success = true;
        }
    }
}
