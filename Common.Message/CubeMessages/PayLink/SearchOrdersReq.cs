using System;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the pay-link orders of the merchant's terminal: made between the dates, of the status and merchant reference (each where given), one page of them
    /// </summary>
    public class SearchOrdersReq : PayLinkRequestBase
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public int? OrderStatusId { get; set; }
        public string MerchantReference { get; set; }
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
        public string SortCol { get; set; }
        public string SortDir { get; set; }
    }
}
