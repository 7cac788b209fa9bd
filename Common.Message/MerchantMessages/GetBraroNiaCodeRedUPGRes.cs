/*
 * Response message for one merchant's code, holding bank logo data, the ISOQR string, merchant ids
 * and names as strings, and integer CodeTagQR width and height values.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class GetBraroNiaCodeRedUPGRes : TransformResponseBase
    {
        public long BankId { get; set; }
        public string BankLogo { get; set; }
        public string BankLogoFormat { get; set; }
        public int CodeTagQRHeight { get; set; }
        public int CodeTagQRWidth { get; set; }
        public string ISOQR { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string TahweelMerchantId { get; set; }
    }
}
