/*
 * Returns support tickets as SearchSupportTicket rows under the name MerchantRequestList, null
 * until assigned.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class FetchAllSupportTicketRes : TransformResponseBase
    {
        public List<SearchSupportTicket> MerchantRequestList { get; set; }
    }
}
