/*
 * Pay-link request carrying the app's current version number to check.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class CheckAppVersionReq : PayLinkRequestBase
    {
        public string VersionNo { get; set; }
    }
}
