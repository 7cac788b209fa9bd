/*
 * Returns the host's cached currency list, without needing a terminal.
 */
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The currencies (as the host caches them)
    /// </summary>
    public class GetCurrenciesService : MerchantAppOperationBase<GetCurrenciesReq, GetCurrenciesRes>
    {
        protected override bool WithoutTerminal { get { return true; } }

        protected override void ExecuteInternal(GetCurrenciesReq requestParameter, GetCurrenciesRes responseParameter)
        {
            // The cached list itself is handed to the response, not a filtered or copied one.
            responseParameter.Currencies = CacheManager.Instance.CurrencyList;
            responseParameter.Success = true;
        }
    }
}
