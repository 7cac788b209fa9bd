/*
 * What a merchant's code tag needs: QR width and height as ints, the ISO QR string, and the
 * merchant's name and id. It also carries a flag and a merchant id for each of mVisa and Tahweel.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class CodeTagModel
    {
        public int CodeTagQRHeight { get; set; }
        public int CodeTagQRWidth { get; set; }
        public bool IsmVisa { get; set; }
        public string ISOQR { get; set; }
        public bool IsTahweel { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string mVisaMerchantId { get; set; }
        public string TahweelMerchantId { get; set; }
    }
}
