using System.Collections.Generic;
using Common.Constants;
using Common.Message.BEEMessages;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement
{
    public class UpdateServiceList : UpdateServiceList<BEEServicesListReq, BEEServicesListRes>
    {
    }

    /// <summary>
    /// Brings a terminal's list of the BEE biller's services up to date: the services that BEE changed since the list
    /// version that the terminal holds (all of them from version 0), with BEE's current version
    /// </summary>
    public class UpdateServiceList<T, R> : CubeTerminalOperationBase<T, R>
        where T : BEEServicesListReq, new()
        where R : BEEServicesListRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var list = BEECommunicator.Instance.SendRequest<BEEServicesListExRes>(new BEEServicesListExReq { ListVersion = requestParameter.ListVersion },
                BEECommunicatorServices.ServicesList, RequestLanguage);
            Answered(list, list?.Success == true, list?.Message);
            responseParameter.ListVersion = list.ListVersion;
            responseParameter.Services = list.Services ?? new List<BEEService>();
        }
    }
}
