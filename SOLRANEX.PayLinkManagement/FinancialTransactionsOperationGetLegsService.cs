using Common.Constants;
using Common.Exceptions;
using Common.Message.FinancialTransactions.Operation;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A MoMo Pay master transaction's legs: its sub-merchants' parts (amount, delivery, commission, logistic fees) and whether each is settled
    /// </summary>
    public class FinancialTransactionsOperationGetLegsService : FinancialTransactionsOperationBase<GetLegsReq, GetLegsRes>
    {
        protected override void ExecuteInternal(GetLegsReq requestParameter, GetLegsRes responseParameter)
        {
            var master = TransactionDBHelper.GetTransaction(requestParameter.MasterTransactionId);
            if (master == null || !IsOwn(master.MerchantRefId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
            }
            responseParameter.Legs = MomoPaySettelmentAfterDeliveryDbHelper.GetAllMasterTransactionSubMerchantsData(master.ID);
            responseParameter.Success = true;
        }
    }
}
