using Common.Message.CubeMessages;

namespace Common.Message.BEEMessages
{
    /// <summary>
    /// Asks BEE for the services of a biller
    /// </summary>
    public class FetchBillerServicesReq : CubeTerminalRequestBase
    {
        public long BillerId { get; set; }
    }
}
