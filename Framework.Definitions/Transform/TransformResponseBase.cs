/*
 * Adds an export file URL, an approval flag and a pipeline id to ResponseBase.
 */
namespace Framework.Definitions.Transform
{
    public class TransformResponseBase : ResponseBase
    {
        public string ExportFileUrl { get; set; }
        public bool IsSubmittedForApproval { get; set; }
        public long PipelineId { get; set; }
    }
}
