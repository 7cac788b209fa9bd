/*
 * Searches exported-file download records with the request's criteria and returns the matching
 * rows together with a total count.
 */
using Common.Message.ReportMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Linq;

namespace SOLRANEX.ReportMangment
{
    public class SearchExportedFilesDownloads : SearchExportedFilesDownloads<SearchExportedFilesDownloadReq, SearchExportedFilesDownloadRes>
    {
    }

    public class SearchExportedFilesDownloads<T, R> : TransformOperationBase<T, R>
        where T : SearchExportedFilesDownloadReq, new()
        where R : SearchExportedFilesDownloadRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int totalCount = 0;
            responseParameter.ExportedFilesDownloads = ExportedFilesDownloadsDBHelper.SearchExportedFilesDownloads(requestParameter);
            // The total is read from the first row's TotalCount instead of counting the rows. An
            // empty result reports 0.
            if (responseParameter.ExportedFilesDownloads.Count > 0)
                totalCount = responseParameter.ExportedFilesDownloads.First().TotalCount;
            responseParameter.TotalCount = totalCount;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
