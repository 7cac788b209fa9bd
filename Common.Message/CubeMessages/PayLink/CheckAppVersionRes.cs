/*
 * Tells whether the app must update, and gives the latest version number.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class CheckAppVersionRes : PayLinkResponseBase
    {
        public bool IsUpdateRequired { get; set; }
        public string LatestVersionNo { get; set; }
    }
}
