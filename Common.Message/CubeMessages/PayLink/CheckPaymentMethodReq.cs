using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks how the merchant's customers may pay
    /// </summary>
    public class CheckPaymentMethodReq : PayLinkRequestBase
    {
    }
}
