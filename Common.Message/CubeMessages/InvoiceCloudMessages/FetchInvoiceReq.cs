using Common.Message.CubeMessages;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// An invoice asked of the invoice cloud before it is paid: its number, biller, service, amount (in the currency's
    /// smallest unit) and fields
    /// </summary>
    public class FetchInvoiceReq : CubeTerminalRequestBase
    {
        public string InvoiceNumber { get; set; }
        public string BillerId { get; set; }
        public string ServiceId { get; set; }
        public long AmountTrxn { get; set; }
        public bool IsLocalInvoice { get; set; }
        public List<TransactionFieldData> Fields { get; set; }
    }
}
