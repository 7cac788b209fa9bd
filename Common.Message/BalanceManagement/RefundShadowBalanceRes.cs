/*
 * Result of a shadow balance refund, carrying only an int StatusID.
 */
namespace Common.Message.BalanceManagement
{
    public class RefundShadowBalanceRes
    {
        public int StatusID { get; set; }
    }
}
