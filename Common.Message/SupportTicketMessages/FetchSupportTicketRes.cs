/*
 * Reply for one ticket: the ticket as a SearchSupportTicket plus its messages as a
 * SearchMerchantRequestMessage list.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class FetchSupportTicketRes : TransformResponseBase
    {
        public SearchSupportTicket MerchantRequest { get; set; }
        public List<SearchMerchantRequestMessage> MerchantRequestMessages { get; set; }
    }
}
