using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// The Yalla code of a pay-link order of the invoice cloud (OrderId): the short code that its payer pays it by, one an
    /// order, of the merchant's terminal that made the order
    /// </summary>
    public class OrderYallaCode
    {
        public long Id { get; set; }
        public string YallaCode { get; set; }
        public long OrderId { get; set; }
        public int MerchantRefId { get; set; }
        public int TerminalNodeId { get; set; }
        public DateTime CreationTime { get; set; }
    }
}
