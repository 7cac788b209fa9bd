using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks whether a card (its number, or its first six digits) is paid with its PIN online
    /// </summary>
    public class CheckOnlinePinReq : PayLinkRequestBase
    {
        public string PAN { get; set; }
    }
}
