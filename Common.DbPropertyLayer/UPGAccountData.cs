/*
 * Holds one UPG account's settings: the merchant id as a decimal, two key strings, and flags for
 * digital QR, Meeza digital and mVisa. It also keeps web and digital QR terminal ids, either of
 * which may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class UPGAccountData
    {
        public long Id { get; set; }
        public long? DigitalQRTerminalId { get; set; }
        public bool IsDigitalQR { get; set; }
        public bool IsMeezaDigitalEnabled { get; set; }
        public bool IsmVisaEnabled { get; set; }
        public string SecretKey { get; set; }
        public string SecureKeyForUPG { get; set; }
        public decimal UPGMerchantId { get; set; }
        public long? WebTerminalId { get; set; }
        public string MerchantIdTahweel { get; set; }
    }
}
