/*
 * Holds an order search reply. TotalCount stands apart from OrdersList, so it can exceed one
 * page's rows.
 */
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class OrdersSearchExRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public List<OrderSearchExRow> OrdersList { get; set; }
        public int TotalCount { get; set; }
    }
}
