/*
 * Carries the criteria of a support ticket search: the nullable filters stay null when not given,
 * while IsAll, the two open-duration ints and DisplayStart and DisplayLength default to false or
 * zero.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class SearchSupportTicketReq : TransformRequestBase
    {
        public int? MerchantRefId { get; set; }
        public int? TerminalNodeId { get; set; }
        public bool? IsHandled { get; set; }
        public long? BankId { get; set; }
        public bool IsAll { get; set; }
        public int OpenDurationType { get; set; }
        public int OpenDurationValue { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
