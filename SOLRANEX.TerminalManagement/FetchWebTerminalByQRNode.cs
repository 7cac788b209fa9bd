/*
 * Looks up a web terminal by the QR node id in the request and returns it together with its bank
 * id.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class FetchWebTerminalByQRNode : FetchWebTerminalByQRNode<FetchTerminalReq, FetchTerminalRes>
    {
    }

    public class FetchWebTerminalByQRNode<T, R> : TransformOperationBase<T, R>
        where T : FetchTerminalReq, new()
        where R : FetchTerminalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Terminal = TerminalDBHelper.GetWebTerminalByQRNode(requestParameter.NodeId);
            // A node with no terminal still returns success, with Terminal null and BankId left
            // unset.
            if (responseParameter.Terminal != null)
            {
                responseParameter.BankId = responseParameter.Terminal.BankId;
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.True;
        }
    }
}
