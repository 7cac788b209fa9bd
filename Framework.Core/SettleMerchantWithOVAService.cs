using Common.Message.MoMoPayManagement;
using Framework.Core.BackgroundJobs;

namespace Framework.Core
{
    /// <summary>
    /// Settles a merchant's held transfers after delivery with the OVA: what the merchant is owed above its debt is
    /// transferred to it from the OVA, what it owes above its balance is requested from it (a request to pay to the OVA)
    /// </summary>
    public class SettleMerchantWithOVAService : SOLRANEXOperationBase<SettleMerchantWithOVAReq, SettleMerchantWithOVARes>
    {
        public override SettleMerchantWithOVARes ExecuteOperation(SettleMerchantWithOVAReq requestParameter)
        {
            if (requestParameter.MerchantBalance > requestParameter.MerchantDebt)
            {
                new MomoPayTransferFromOVAToMerchant().TransferFromOVAToMerchant(requestParameter.MerchantRefId, (int)requestParameter.TerminalNodeId,
                    requestParameter.MasterTransactionId, requestParameter.TransactionId, requestParameter.MerchantBalance - requestParameter.MerchantDebt,
                    requestParameter.MerchantTransferNonSettleRequests);
            }
            else if (requestParameter.MerchantDebt > requestParameter.MerchantBalance)
            {
                new MomoPayR2PMerchantToOVA().R2PMerchantToOVA(requestParameter.MerchantRefId, (int)requestParameter.TerminalNodeId,
                    requestParameter.MasterTransactionId, requestParameter.TransactionId, requestParameter.MerchantBalance, requestParameter.MerchantDebt,
                    requestParameter.MerchantTransferNonSettleRequests);
            }

            return new SettleMerchantWithOVARes { Success = SuccessEnum.Success };
        }
    }
}
