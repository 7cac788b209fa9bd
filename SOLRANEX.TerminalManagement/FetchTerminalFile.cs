/*
 * Reads one stored terminal file and returns it. The non-generic class fixes the message types,
 * and the generic one looks the file up by file, node, configuration and template ids.
 */
using SOLRANEX.DBHelper;
using Common.Constants;
using Framework.Core;
using Common.Message.TerminalMessages;
using Common.Exceptions;
using Common.DbPropertyLayer;

namespace SOLRANEX.TerminalManagement
{
    public class FetchTerminalFile : FetchTerminalFile<FetchTerminalFileReq, FetchTerminalFileRes> { }

    public class FetchTerminalFile<T, R> : TransformOperationBase<T, R> where T : FetchTerminalFileReq, new()
                                               where R : FetchTerminalFileRes, new()
    {
        #region --Methods--

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The lookup result goes straight into the response, and Success is set afterwards
            // whether or not a file was found.
            responseParameter.File = TerminalFilesDBHelper.GetTerminalFile(requestParameter.FileId, requestParameter.NodeId, requestParameter.ConfigId, requestParameter.TemplateId);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
        #endregion
    }
}
