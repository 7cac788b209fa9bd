using System;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The terminal's transactions asked for: of a batch, between two dates (each optional), one page of them, the newest
    /// first
    /// </summary>
    public class TransactionFilterReq : CubeTerminalRequestBase
    {
        public int? BatchNo { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
    }
}
