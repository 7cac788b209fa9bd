using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ExportedFilesDownloadsDBHelper
    {
        public static long SaveExportedFilesDownload(ExportedFilesDownload exportedFile)
        {
            return DataAccess.Insert(exportedFile, "Id");
        }

        public static void UpdateExportedFilesDownload(ExportedFilesDownload exportedFile)
        {
            DataAccess.Execute("UPDATE \"ExportedFilesDownload\" SET \"UpdateDate\" = @UpdateDate, \"Status\" = @Status WHERE \"ExportFileFullPath\" = @ExportFileFullPath", exportedFile);
        }
    }
}
