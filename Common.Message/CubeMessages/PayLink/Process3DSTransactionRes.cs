using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The card payment as the host answered it, with the 3-D Secure result it carried
    /// </summary>
    public class Process3DSTransactionRes : PayByCardRes
    {
        public string ThreeDSStatus { get; set; }
        public string ECI { get; set; }
    }
}
