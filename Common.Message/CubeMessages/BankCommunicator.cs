using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages
{
    public class BankCommunicator
    {
        public long BankId { get; set; }
        public bool IsActive { get; set; }
    }
}
