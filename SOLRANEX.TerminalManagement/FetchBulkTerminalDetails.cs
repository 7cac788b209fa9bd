/*
 * Fetches bulk terminal detail rows by a single detail Id or by the owning master Id, and rejects
 * requests that give neither.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class FetchBulkTerminalDetails : FetchBulkTerminalDetails<FetchBulkTerminalDetailsReq, FetchBulkTerminalDetailsRes>
    {
    }

    public class FetchBulkTerminalDetails<T, R> : TransformOperationBase<T, R>
        where T : FetchBulkTerminalDetailsReq, new()
        where R : FetchBulkTerminalDetailsRes, new()

    {
        protected override void ValidateRequest(T requestParameter)
        {
            // Validation fails only when both ids are zero. Negative values pass here and then
            // match neither branch in Execute, so BulkTerminalDetails stays unset while the
            // response still reports success.
            if (requestParameter.Id == 0 && requestParameter.BulkTerminalMasterId == 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Id takes priority: with Id 7 and master Id 3, only the lookup by Id runs and the
            // master Id is ignored.
            if (requestParameter.Id > 0)
            {
                responseParameter.BulkTerminalDetails = BulkTerminalDetailsDBHelper.GetBulkTerminalDetails(requestParameter.Id, null);
            }
            else if (requestParameter.BulkTerminalMasterId > 0)
            {
                responseParameter.BulkTerminalDetails = BulkTerminalDetailsDBHelper.GetBulkTerminalDetails(null, requestParameter.BulkTerminalMasterId);
            }

            responseParameter.Success = Framework.Definitions.SuccessEnum.True;
        }
    }
}
