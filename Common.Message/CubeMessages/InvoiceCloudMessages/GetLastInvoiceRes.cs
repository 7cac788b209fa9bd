using Common.Message.CubeMessages;
using System;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The last invoice that the terminal paid: its number, references and extra information, with the sale that paid it
    /// </summary>
    public class GetLastInvoiceRes : CubeTerminalResponseBase
    {
        public string InvoiceNumber { get; set; }
        public string InvoiceReference1 { get; set; }
        public string InvoiceReference2 { get; set; }
        public string InvoiceReference3 { get; set; }
        public string ExtraInformation { get; set; }
        public long SystemReference { get; set; }
        public decimal Amount { get; set; }
        public DateTime? Date { get; set; }
    }
}
