using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Message.BEEMessages;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.PayLinkManagement
{
    public class BillersInqService : BillersInqService<BillersInqReq, BillersInqRes>
    {
    }

    /// <summary>
    /// The billers whose invoices are paid: the BEE biller's services list (all of it, from version 0, as a terminal's
    /// UpdateServicesList first asks it), each biller with its services
    /// </summary>
    public class BillersInqService<T, R> : PayLinkOperationBase<T, R>
        where T : BillersInqReq, new()
        where R : BillersInqRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var list = BEECommunicator.Instance.SendRequest<BEEServicesListExRes>(new BEEServicesListExReq { ListVersion = 0 }, BEECommunicatorServices.ServicesList, RequestLanguage);
            PayLinkAnswers.Answered(list, list?.Success == true, list?.Message);
            responseParameter.Billers = (list.Services ?? new List<BEEService>())
                .GroupBy(s => s.BillerId)
                .Select(b => new BillerInqData { BillerId = b.Key, BillerName = b.First().BillerName, Services = b.ToList() })
                .ToList();
            responseParameter.Success = true;
        }
    }
}
