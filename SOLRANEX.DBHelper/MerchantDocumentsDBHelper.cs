/*
 * Lists a merchant's non-deleted documents and saves documents, stamping their update time first.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantDocumentsDBHelper
    {
        /// <summary>
        /// The merchant's documents that are not deleted
        /// </summary>
        public static List<MerchantDocuments> GetAllMerchantDocuments(int merchantRefId)
        {
            return DataAccess.Query<MerchantDocuments>("SELECT * FROM \"MerchantDocuments\" WHERE \"MerchantRefID\" = @merchantRefId AND NOT \"IsDeleted\" ORDER BY \"Id\"", new { merchantRefId });
        }

        public static void SaveMerchantDocuments(MerchantDocuments document)
        {
            // Set before the save so the stamp is written with the row. It uses the server's local
            // time, not UTC.
            document.LastUpdateDate = System.DateTime.Now;
            // The id from Save is written back, so a newly added document carries its database id
            // after this call.
            document.Id = DataAccess.Save(document, "Id");
        }
    }
}
