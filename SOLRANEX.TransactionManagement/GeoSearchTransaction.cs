/*
 * Answers a geographic transaction search for one bank by returning two lists side by side: the
 * bank's merchants and the transactions the helper finds for the request.
 */
using Common.Constants;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.TransactionManagement
{
    public class GeoSearchTransaction : GeoSearchTransaction<GeoSearchTransactionReq, GeoSearchTransactionRes>
    {

    }
    public class GeoSearchTransaction<T, R> : TransformOperationBase<T, R>
 where T : GeoSearchTransactionReq, new()
 where R : GeoSearchTransactionRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var merchants = MerchantDBHelper.GetAllMerchantsByBankID(requestParameter.BankId, false);
            // The full request is passed on unchanged, so any filter beyond BankId is interpreted
            // by the helper.
            var transactions = TransactionDBHelper.GeoSearchTransaction(requestParameter);
            responseParameter.TransactionlList = transactions;
            responseParameter.MerchantList = merchants;

            // Success is set even when either list is empty.
            responseParameter.Success = SuccessEnum.Success;
        }

    }

}
