using Framework.Definitions;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The pay-link operations set Success as a yes or no: it stands for the response's SuccessEnum, which the JSON carries
    /// </summary>
    public class PayLinkResponseBase : ResponseBase
    {
        public new bool Success
        {
            get { return base.Success == SuccessEnum.Success; }
            set { base.Success = value ? SuccessEnum.Success : SuccessEnum.Fail; }
        }
        public string Message { get; set; }
    }
}
