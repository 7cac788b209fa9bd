using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the merchant's balance
    /// </summary>
    public class BalanceInqReq : PayLinkRequestBase
    {
    }
}
