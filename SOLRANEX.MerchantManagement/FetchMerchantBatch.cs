/*
 * Looks up a terminal merchant batch by its id and, when the batch is found, copies the bank id of
 * the merchant that owns it into the response. Only Execute is overridden, so a non-positive Id
 * just skips the lookup. The response is marked Success whether or not the batch or its merchant
 * was found, so callers must check TerminalMerchantBatch for null.
 */
using SOLRANEX.DBHelper;

using Common.Message.MerchantMessages;
using Framework.Definitions.Transform;
using Framework.Core;

using Framework.Manager;
using Common.Exceptions;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;




using Framework.Definitions;
using Common.Constants;



namespace SOLRANEX.MerchantManagement
{
    public class FetchMerchantBatch
        : FetchMerchantBatch<FetchMerchantBatchReq, FetchMerchantBatchRes>
    { }
    public class FetchMerchantBatch<T, R>
     : TransformOperationBase<T, R> where T : FetchMerchantBatchReq, new() where R : FetchMerchantBatchRes, new()
    {


        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (requestParameter.Id > 0)
            {

                // The batch's MerchantRefId is the key for the merchant lookup below; without a
                // batch no bank id can be resolved.
                responseParameter.TerminalMerchantBatch = TerminalMerchantBatchDBHelper.GetTerminalMerchantBatch(requestParameter.Id);

                if (responseParameter.TerminalMerchantBatch != null)
                {
                    Merchant terminalMerchant = MerchantDBHelper.GetMerchant(responseParameter.TerminalMerchantBatch.MerchantRefId, false);

                    if (terminalMerchant != null)
                    {

                        responseParameter.BankId = terminalMerchant.BankId;
                    }
                }
            }



                // Reached on every path, including Id <= 0 and a missing batch.
                responseParameter.Success = SuccessEnum.Success;
        }


    }
}
