using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class DCCTransactionDBHelper
    {
        /// <summary>
        /// Inserts the currency conversion of a transaction, or updates the one with the given id; returns its id
        /// </summary>
        public static long SaveDCCTransaction(DCCTransaction dccTransaction)
        {
            return dccTransaction.Id = DataAccess.Save(dccTransaction, "Id");
        }
    }
}
