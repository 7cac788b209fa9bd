/*
 * Search criteria for communication logs: a date range, merchant, terminal and wallet identifiers,
 * scheme, paging and sorting, plus a secure hash. Every field except ChannelId is text, so dates
 * and page numbers arrive unparsed and must be converted and checked by whoever reads them.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class CommunicationLogSearchExtReq
    {
        public int ChannelId { get; set; }
        public string ClientId { get; set; }
        public string CurrentPage { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string DisplayLength { get; set; }
        /// <summary>
        /// DisplayStart, DisplayLength and CurrentPage are all strings with no bounds set here.
        /// </summary>
        public string DisplayStart { get; set; }
        public string MerchantId { get; set; }
        public string PWMSId { get; set; }
        public string Scheme { get; set; }
        public string SecureHash { get; set; }
        public string SortCol { get; set; }
        public string SortDir { get; set; }
        public string TahweelMID { get; set; }
        public string TerminalId { get; set; }
    }
}
