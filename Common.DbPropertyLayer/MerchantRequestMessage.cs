using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A message written on a support ticket
    /// </summary>
    public class MerchantRequestMessage
    {
        public long Id { get; set; }
        public long MerchantRequestId { get; set; }
        public int? UserId { get; set; }
        public long? bankId { get; set; }
        public string MessageDetails { get; set; }
        public DateTime MessageDateTime { get; set; }
    }
}
