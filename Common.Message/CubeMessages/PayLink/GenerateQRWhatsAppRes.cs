/*
 * The produced QR as an image string, with the merchant name, the validity, and long transaction
 * and system references.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class GenerateQRWhatsAppRes : PayLinkResponseBase
    {
        public string MName { get; set; }
        public string QRImage { get; set; }
        public long SystemReference { get; set; }
        public long TxnId { get; set; }
        public string Validity { get; set; }
    }
}
