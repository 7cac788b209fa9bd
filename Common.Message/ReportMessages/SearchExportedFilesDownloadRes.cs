/*
 * Exported file search result: a list of ExportedFilesDownload records and a TotalCount. Nothing
 * here ties the count to the list's length.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.ReportMessages
{
    public class SearchExportedFilesDownloadRes : TransformResponseBase
    {
        public List<ExportedFilesDownload> ExportedFilesDownloads { get; set; }
        public int TotalCount { get; set; }
    }
}
