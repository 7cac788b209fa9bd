using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Whether the card is a card of the domestic (Meeza) host, whose cards are paid with their PIN online
    /// </summary>
    public class CheckOnlinePinRes : PayLinkResponseBase
    {
        public bool IsOnlinePin { get; set; }
    }
}
