/*
 * Saves a transaction MDR row keyed on Id and writes the returned id back onto the object.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TransactionMDRHelper
    {
        public static void SaveTransactionMDR(TransactionMDR transactionMDR)
        {
            transactionMDR.Id = DataAccess.Save(transactionMDR, "Id");
        }

    }
}
