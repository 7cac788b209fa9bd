/*
 * Refund input for a shadow balance: TxnId, the refund amount as decimal, and an int MethodId.
 */
namespace Common.Message.BalanceManagement
{
    public class RefundShadowBalanceReq
    {
        public long TxnId { get; set; }
        public decimal RefundTrxnAmount { get; set; }
        public int MethodId { get; set; }
    }
}
