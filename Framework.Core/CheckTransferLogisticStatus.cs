/*
 * Closes the generic CheckTransferLogisticStatus over the logistic-check request and response
 * types.
 */
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;

namespace Framework.Core
{
    public class CheckTransferLogisticStatus :CheckTransferLogisticStatus<
        CheckTransferLogisticReq,CheckTransferLogisticRes>
    {
    }
}
