using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The card as the tokenization service keeps it now
    /// </summary>
    public class UpdateTokenRes : PayLinkResponseBase
    {
        public CustomerCardToken Card { get; set; }
    }
}
