/*
 * Asks the biller host for a biller's service list and returns it. An absent list is turned into
 * an empty one.
 */
using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.BEEMessages;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class FetchBillerServices : FetchBillerServices<FetchBillerServicesReq, FetchBillerServicesRes>
    {
    }

    /// <summary>
    /// The services of a biller, as the BEE biller lists them (BillerServices)
    /// </summary>
    public class FetchBillerServices<T, R> : CubeTerminalOperationBase<T, R>
        where T : FetchBillerServicesReq, new()
        where R : FetchBillerServicesRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var services = BEECommunicator.Instance.SendRequest<BEEBillerServicesExRes>(new BEEBillerServicesExReq { BillerId = requestParameter.BillerId },
                BEECommunicatorServices.BillerServices, RequestLanguage);
            // A reply without a Services list gives the terminal an empty list rather than null.
            responseParameter.Services = Answered(services, services?.Success == true, services?.Message).Services ?? new List<BEEService>();
        }
    }
}
