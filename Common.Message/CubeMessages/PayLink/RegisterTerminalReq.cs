using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A device of the merchant deployed as its terminal (a mobile POS where no type is named)
    /// </summary>
    public class RegisterTerminalReq : PayLinkRequestBase
    {
        public string SerialNumber { get; set; }
        public string TerminalName { get; set; }
        public int TerminalTypeId { get; set; }
        public string FullName { get; set; }
        public string Phone { get; set; }
    }
}
