/*
 * Returns host lists, choosing the source from the request: a positive BankId returns that bank's
 * hosts. Otherwise the two gateway flags select gateways only, gateways plus the HostsMigsMpgs
 * list, or every host. The generic class holds the logic so derived request and response types can
 * reuse it, and the non-generic class binds it to the base message types. Every branch marks the
 * response successful.
 */
using Framework.Core;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.HostMessages;
using SOLRANEX.DBHelper;

namespace HostModule
{

    public class FetchAllHost : FetchAllHost<FetchAllHostReq, FetchAllHostRes>
    {
    }

    public class FetchAllHost<T, R> : TransformOperationBase<T, R>
        where T : FetchAllHostReq, new()
        where R : FetchAllHostRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (requestParameter.BankId > 0)
            {
                var hosts = HostsDBHelper.GetAllHostsByBank(requestParameter.BankId);
                // Only this bank branch turns a null result into an empty list; the other branches
                // pass the helper's result through unchanged.
                if (hosts == null)
                {
                   responseParameter.Hosts = new List<Host>();
                }
                else
                {
                    responseParameter.Hosts = hosts;
                }
                responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
            }
            else
            {
                // A BankId of zero or less falls here. IsMIGSMPGS only matters when IsGetway is
                // true, so IsGetway=false with IsMIGSMPGS=true still reaches GetAllHosts.
                if (requestParameter.IsGetway && !requestParameter.IsMIGSMPGS)
                {
                    responseParameter.Hosts = HostsDBHelper.GetAllGetways();
                    responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
                }
                else if (requestParameter.IsGetway && requestParameter.IsMIGSMPGS)
                {
                    responseParameter.Hosts = HostsDBHelper.GetAllGetways();
                    responseParameter.HostsMigsMpgs = HostsDBHelper.GetAllGetwaysMigsMpgs();
                    responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
                }
                else
                {
                    responseParameter.Hosts = HostsDBHelper.GetAllHosts();
                    responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
                }
            }
        }
    }
}
