/*
 * Fetches and saves document rows tied to an order.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class OrderDocumentDBHelper
    {
        public static OrderDocuments GetOrderDocuments(long orderId)
        {
            // The query has no LIMIT and sorts by descending Id, so the first row is the latest of
            // several for the order.
            return DataAccess.QueryFirst<OrderDocuments>("SELECT * FROM \"OrderDocuments\" WHERE \"OrderId\" = @orderId ORDER BY \"Id\" DESC", new { orderId });
        }

        public static void SaveDocument(OrderDocuments document)
        {
            document.Id = DataAccess.Save(document, "Id");
        }
    }
}
