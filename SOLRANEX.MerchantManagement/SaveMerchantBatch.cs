/*
 * Saves a terminal merchant batch after two checks and answers with the id that
 * TerminalMerchantBatchDBHelper.SaveTerminalMerchantBatch returns.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Adds or changes a merchant's terminal batch
    /// </summary>
    public class SaveMerchantBatch : TransformOperationBase<SaveMerchantBatchReq, SaveMerchantBatchRes>
    {
        protected override void Execute(SaveMerchantBatchReq requestParameter, SaveMerchantBatchRes responseParameter)
        {
            // A missing batch throws a system exception before any database lookup is made.
            if (requestParameter.TerminalMerchantBatch == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            // The batch's MerchantRefId must name a merchant that GetMerchant finds. Otherwise a
            // business exception with MerchantNotExistsError is thrown and nothing is saved.
            if (MerchantDBHelper.GetMerchant(requestParameter.TerminalMerchantBatch.MerchantRefId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
            }
            responseParameter.Id = TerminalMerchantBatchDBHelper.SaveTerminalMerchantBatch(requestParameter.TerminalMerchantBatch);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
