using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MPGSTransactionDBHelper
    {
        /// <summary>
        /// The latest MPGS transaction made for the platform transaction with the given id
        /// </summary>
        public static MPGSTransaction GetMPGSTransactionByOriginalTrxn(long cubeOriginalTxnId)
        {
            return DataAccess.QueryFirst<MPGSTransaction>("SELECT * FROM \"MPGSTransaction\" WHERE \"CubeOriginalTxnId\" = @cubeOriginalTxnId ORDER BY \"Id\" DESC LIMIT 1", new { cubeOriginalTxnId });
        }

        /// <summary>
        /// Inserts the MPGS transaction, or updates the one with the given id
        /// </summary>
        public static void SaveMPGSTransaction(MPGSTransaction mpgsTransaction)
        {
            mpgsTransaction.Id = DataAccess.Save(mpgsTransaction, "Id");
        }
    }
}
