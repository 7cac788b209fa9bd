using System.Runtime.Serialization;
using Framework.Definitions;

namespace Framework.Definitions.PrivoraBill
{
    /// <summary>
    /// The base of the external bill operations' responses (PrivoraBillExtBase); YallaBill's are these under its name.
    /// Their code sets Success as a yes or no: it stands for the response's SuccessEnum, which the JSON carries
    /// </summary>
    public class PrivoraBillExtResponseBase : ResponseBase
    {
        [IgnoreDataMember]
        public new bool Success
        {
            get { return base.Success == SuccessEnum.Success; }
            set { base.Success = value ? SuccessEnum.Success : SuccessEnum.Fail; }
        }
        public string Message { get; set; }
        public long PipelineId { get; set; }
    }
}
