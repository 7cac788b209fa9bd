/*
 * Saves mVisaOrder rows and reads them by their own id or by the mVisa transaction that paid them.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class mVisaOrderDBHelper
    {
        public static long? SavemVisaOrder(mVisaOrder order)
        {
            // The assignment stores the saved id on the order and also returns it.
            return order.Id = DataAccess.Save(order, "Id");
        }

        public static mVisaOrder GetmVisaOrder(long id)
        {
            return DataAccess.QueryFirst<mVisaOrder>("SELECT * FROM \"mVisaOrder\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The order that the mVisa transaction with the given id paid
        /// </summary>
        public static mVisaOrder GetmVisaOrderBymVisaTransactionId(long mVisaTransactionId)
        {
            // Where several orders share the transaction id, the one with the highest Id is
            // returned.
            return DataAccess.QueryFirst<mVisaOrder>("SELECT * FROM \"mVisaOrder\" WHERE \"mVisaTransactionId\" = @mVisaTransactionId ORDER BY \"Id\" DESC LIMIT 1", new { mVisaTransactionId });
        }
    }
}
