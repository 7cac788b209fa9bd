/*
 * Asks for the states of one country, named by CountryId.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class GetCountryStateReq : PayLinkRequestBase
    {
        public long CountryId { get; set; }
    }
}
