/*
 * The states of the requested country, as Common.DbPropertyLayer State entries.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace Common.Message.CubeMessages.PayLink
{
    public class GetCountryStateRes : PayLinkResponseBase
    {
        public List<State> States { get; set; }
    }
}
