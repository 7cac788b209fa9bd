/*
 * Changes a registered merchant. It uses the profile, location, type and terminal fields of
 * registration but leaves out the identification, mobile and bank ids, and it adds a parent MSISDN
 * and an IsLocalUpdate flag.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class UpdateMerchantReq
    {
        public string Address { get; set; }
        public int ChannelId { get; set; }
        public string City { get; set; }
        public decimal CoordinatesLatitude { get; set; }
        public decimal CoordinatesLongitude { get; set; }
        public bool IsLocalUpdate { get; set; }
        public bool IsMerchantActive { get; set; }
        public string MerchantCategoryCode { get; set; }
        public int MerchantType { get; set; }
        public string MID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Both MID and NewMID are carried, so one request can name the current merchant id
        /// together with a replacement.
        /// </summary>
        public string NewMID { get; set; }
        public int ParentMerchantType { get; set; }
        public string ParentMsisdn { get; set; }
        public string SecureHash { get; set; }
        public bool Suspend { get; set; }
        public long TerminalIDForWallet { get; set; }
        public int TerminalStatus { get; set; }
    }
}
