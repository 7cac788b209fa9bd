/*
 * Lists pipeline operations 0 to 10 in declaration order; NONE (5) and None (6) are distinct
 * values.
 */
namespace Common.Constants
{
    public enum PipelineOperations
    {
        DisputeResponse,
        Merchant,
        Terminal,
        User,
        CrUpd,
        NONE,
        None,
        UserProfile,
        DEPLOYTERMINAL,
        TerminalEdit,
        DebitCreditMerchant,
    }
}
