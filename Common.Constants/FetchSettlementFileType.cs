/*
 * Lists settlement file kinds to fetch: Registeration is 0 and Transaction is 1.
 */
namespace Common.Constants
{
    public enum FetchSettlementFileType
    {
        Registeration,
        Transaction,
    }
}
