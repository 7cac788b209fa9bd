using Common.Message.CubeMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;

namespace SOLRANEX.ConfParamaterManagement
{
    public class ReloadCaching : ReloadCaching<ReloadCachinRequest, ReloadCachinResponse>
    {
    }

    /// <summary>
    /// Reads again what the caches hold, so that saved rows take effect: the configuration parameters (SysConfigurationManager
    /// reads them at each call, so nothing is kept) and the lists that CacheManager loaded (currencies, countries, states,
    /// governorates, issuance offices, transaction types and responses, merchants, category codes, terminal ids, bank configurations)
    /// </summary>
    public class ReloadCaching<T, R> : TransformOperationBase<T, R>
        where T : ReloadCachinRequest, new()
        where R : ReloadCachinResponse, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            SysConfigurationManager.ReloadAllConfParameters();
            CacheManager.Instance.Init();
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
