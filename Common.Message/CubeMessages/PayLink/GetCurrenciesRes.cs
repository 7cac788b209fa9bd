/*
 * The currency list, as Currency entries of Common.DbPropertyLayer.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace Common.Message.CubeMessages.PayLink
{
    public class GetCurrenciesRes : PayLinkResponseBase
    {
        public List<Currency> Currencies { get; set; }
    }
}
