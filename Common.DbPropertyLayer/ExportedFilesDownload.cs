/*
 * Tracks an exported file ready for download: its path and name, the user it belongs to, a status
 * code and the creation and update times.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ExportedFilesDownload
    {
        public long Id { get; set; }
        public DateTime CreateDate { get; set; }
        public string ExportFileFullPath { get; set; }
        public string ExportFileName { get; set; }
        /// <summary>
        /// Status is a plain int with no enum here, so its values are set by whatever code writes
        /// the row.
        /// </summary>
        public int Status { get; set; }
        public DateTime UpdateDate { get; set; }
        public int UserId { get; set; }
        public int TotalCount { get; set; }
    }
}
