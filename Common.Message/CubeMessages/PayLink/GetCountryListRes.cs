/*
 * The country list, as Country entries of Common.DbPropertyLayer.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace Common.Message.CubeMessages.PayLink
{
    public class GetCountryListRes : PayLinkResponseBase
    {
        public List<Country> Countries { get; set; }
    }
}
