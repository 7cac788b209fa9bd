/*
 * Refund reply carrying an action code and a transaction id, both as strings.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class CubeRefundRes : ResponseBase
    {
        public string ActionCode { get; set; }
        public string TransactionId { get; set; }
    }
}
