/*
 * Returns ticket search rows in MerchantRequestList; TotalCount is set separately and need not
 * equal the list's length.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class SearchSupportTicketRes : TransformResponseBase
    {
        public List<SearchSupportTicket> MerchantRequestList { get; set; }
        public int TotalCount { get; set; }
    }
}
