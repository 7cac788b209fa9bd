namespace Common.Constants
{
    public enum MDRTypes
    {
        Credit,
        Debit,
        EDL,
        POS,
    }
}
