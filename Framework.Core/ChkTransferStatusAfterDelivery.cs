/*
 * Closes the generic after-delivery transfer-status operation over its concrete request and
 * response message types so callers can use it without type arguments.
 */
using Common.Constants;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Common.Message.MoMoPayManagement.MoMoPayMWMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;

namespace Framework.Core
{
    public class ChkTransferStatusAfterDelivery : ChkTransferStatusAfterDelivery<MoMoPayCheckTransferStatusAndSettleTransactionAfterDeliveryReq, MoMoPayCheckTransferStatusAndSettleTransactionAfterDeliveryRes>
    {
    }
}
