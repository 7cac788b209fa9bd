/*
 * Wallet transaction reply holding the MW action code and message, a long reference number, a
 * multi-refund flag and a log buffer.
 */
using Framework.Definitions.Cube;
using System.Text;
using System;
using System.Collections.Generic;

namespace Common.Message.PWMSMessages
{
    public class WalletTrxnRes : CubeResponseBase
    {
        public bool EnableMultiRefundPerBank { get; set; }
        /// <summary>
        /// Because this is a StringBuilder, appending through any reference to the same instance
        /// changes what every holder sees. It stays null until assigned.
        /// </summary>
        public StringBuilder MessageToBeLogged { get; set; }
        public string MWActionCode { get; set; }
        public string MWMessage { get; set; }
        public long ReferenceNumber { get; set; }
    }
}
