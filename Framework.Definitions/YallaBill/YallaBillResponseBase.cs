/*
 * Adds an approval flag and a pipeline id to ResponseBase.
 */
namespace Framework.Definitions.YallaBill
{
    public class YallaBillResponseBase : ResponseBase
    {
        public bool IsSubmittedForApproval { get; set; }
        public long PipelineId { get; set; }
    }
}
