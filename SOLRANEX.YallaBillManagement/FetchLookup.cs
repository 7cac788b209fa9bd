/*
 * Returns lookup data for the requested entity, narrowed by bank, merchant, branch, country,
 * state, terminal type, inventory, support channel and language.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.YallaBillMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System.Linq;
using static Common.Constants.BasicEnum.EnumHelper;

namespace SOLRANEX.YallaBillManagement
{
    public class FetchLookup : FetchLookup<FetchLookupReq, FetchLookupRes>
    {
    }

    public class FetchLookup<T, R> : YallaBillOperationBase<T, R>
       where T : FetchLookupReq, new()
       where R : FetchLookupRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Every filter is passed to GetLookup unchanged with no checks here, and Success is
            // set to Post whatever the helper returns.
            responseParameter.Lookup=LookupDBHelper.GetLookup(requestParameter.Entity, requestParameter.BankId, requestParameter.MerchantRefId, requestParameter.MerchantBranchId, requestParameter.CountryId, requestParameter.StateId, requestParameter.TerminalTypeId, requestParameter.InvetoryAllowed, requestParameter.SupportChannel, requestParameter.Language);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Post;
        }
    }
}
