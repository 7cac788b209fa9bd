/*
 * Lists MDR kinds numbered 0 to 14 in declaration order; Visa (11) and VISA (14) are different
 * values.
 */
namespace Common.Constants
{
    public enum MDRTypes
    {
        Credit,
        Debit,
        EDL,
        POS,
        AMEX,
        amountOnHold,
        Domestic,
        Inter,
        International,
        Intra,
        local,
        Visa,
        MADA,
        MasterCard,
        VISA,
    }
}
