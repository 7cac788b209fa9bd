/*
 * Records files that users exported: inserts a new record, later sets its status and update time,
 * and lists one user's records.
 */
using System.Collections.Generic;
using Common.Message.ReportMessages;
using Common.Message.ReportMessages;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ExportedFilesDownloadsDBHelper
    {
        public static long SaveExportedFilesDownload(ExportedFilesDownload exportedFile)
        {
            // The Id column is left out of the insert and the database-given id is returned; the
            // entity's own Id is not set here.
            return DataAccess.Insert(exportedFile, "Id");
        }

        public static void UpdateExportedFilesDownload(ExportedFilesDownload exportedFile)
        {
            // Rows are matched by full file path, not by id, so every record with that path is
            // updated.
            DataAccess.Execute("UPDATE \"ExportedFilesDownload\" SET \"UpdateDate\" = @UpdateDate, \"Status\" = @Status WHERE \"ExportFileFullPath\" = @ExportFileFullPath", exportedFile);
        }
        /// <summary>
        /// The files the user exported, newest first, each row carrying the count of all
        /// </summary>
        public static List<ExportedFilesDownload> SearchExportedFilesDownloads(SearchExportedFilesDownloadReq request)
        {
            // No paging here, so TotalCount equals the number of rows returned.
            return DataAccess.Query<ExportedFilesDownload>(
                "SELECT *, count(*) OVER () AS \"TotalCount\" FROM \"ExportedFilesDownload\" WHERE \"UserId\" = @userId ORDER BY \"Id\" DESC",
                new { userId = request.CurrentUserId });
        }

    }
}
