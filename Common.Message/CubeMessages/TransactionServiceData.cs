using System.Collections.Generic;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A service paid with a bill payment: its id at the invoice cloud, its amount (in piasters as AmountTrxn, else as
    /// Amount) and its fields
    /// </summary>
    public class TransactionServiceData
    {
        public string Id { get; set; }
        public long AmountTrxn { get; set; }
        public decimal Amount { get; set; }
        public List<TransactionFieldData> Fields { get; set; }
    }
}
