/*
 * Everything needed to register a merchant with the wallet system: identity and contact details,
 * the address and coordinates, category and type, the bank under two ids, the parent merchant and
 * the terminal used for the wallet. The merchant's own MID travels here, and RegisterMerchantRes
 * returns a separate MerchantIdTahweel.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class RegisterMerchantReq
    {
        public string Address { get; set; }
        public int ChannelId { get; set; }
        public string City { get; set; }
        /// <summary>
        /// The coordinates are decimals, unlike the rest of the address, which is text.
        /// </summary>
        public decimal CoordinatesLatitude { get; set; }
        public decimal CoordinatesLongitude { get; set; }
        /// <summary>
        /// The bank appears twice, as a long CubeBankId and as a string TahweelBankId.
        /// </summary>
        public long CubeBankId { get; set; }
        public string IdentificationNumber { get; set; }
        public int IdentificationType { get; set; }
        public bool IsMerchantActive { get; set; }
        /// <summary>
        /// IssuancePlaceOfficeId is the only nullable value-type field, so it is the one number a
        /// request may leave unset.
        /// </summary>
        public int? IssuancePlaceOfficeId { get; set; }
        public string MerchantCategoryCode { get; set; }
        public int MerchantType { get; set; }
        public string MID { get; set; }
        public string MobileNumber { get; set; }
        public string Name { get; set; }
        public string NationalId { get; set; }
        public int ParentMerchantType { get; set; }
        public string SecureHash { get; set; }
        public bool Suspend { get; set; }
        public string TahweelBankId { get; set; }
        public bool TahweelIsParentMerchant { get; set; }
        public string TahweelParentMerchantIdTahweel { get; set; }
        public string TahweelSchemeID { get; set; }
        public long TerminalIDForWallet { get; set; }
        public int TerminalStatus { get; set; }
    }
}
