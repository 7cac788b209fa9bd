/*
 * Response that lists the legs of the master transaction named in GetLegsReq, one
 * settlement-after-delivery record per leg.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;
using Common.DbPropertyLayer;

namespace Common.Message.FinancialTransactions.Operation
{
    public class GetLegsRes : PayLinkResponseBase
    {
        public List<MomoPaySettelmentAfterDelivery> Legs { get; set; }
    }
}
