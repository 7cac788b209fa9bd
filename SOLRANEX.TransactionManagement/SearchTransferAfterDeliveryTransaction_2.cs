using Common.Message.TransactionMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// The MoMo Pay transfers after delivery of a merchant or a master transaction
    /// </summary>
    public class SearchTransferAfterDeliveryTransaction<T, R> : TransformOperationBase<T, R>
        where T : SearchTransferAfterDeliveryTransactionReq, new()
        where R : SearchTransferAfterDeliveryTransactionRes, new()
    {
        /// <summary>
        /// Loads the after-delivery transfers that match the request and returns them in one
        /// response.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Transactions = MomoPaySettelmentAfterDeliveryDbHelper.SearchMomoPaySettelmentAfterDelivery(requestParameter);
            // TotalCount is the number of rows this search returned. It is not counted by a
            // separate query.
            responseParameter.TotalCount = responseParameter.Transactions.Count;
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
