using System.Runtime.Serialization;
using Framework.Definitions;
using Framework.Definitions.Cube;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A Cube response (the Cube service answers GenerateQR and CheckTxnStatus with it). The pay-link operations set Success as a yes or no: it stands for the response's SuccessEnum, which the JSON carries
    /// (the yes or no is not serialized: a service's JSON serializer refuses two members named Success)
    /// </summary>
    public class PayLinkResponseBase : CubeResponseBase
    {
        [IgnoreDataMember]
        public new bool Success
        {
            get { return base.Success == SuccessEnum.Success; }
            set { base.Success = value ? SuccessEnum.Success : SuccessEnum.Fail; }
        }
        public string Message { get; set; }
    }
}
