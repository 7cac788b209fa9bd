namespace Common.Constants
{
    /// <summary>
    /// Channels start at 1 with BRARONIA and count up by one to MIGS at 26. Pos 10 and POS 11 are
    /// different values, and 0 has no name.
    /// </summary>
    public enum TransactionChannel
    {
        BRARONIA = 1,
        API,
        APIMobile,
        APIWeb,
        AppLinkAndQRC,
        BankCard,
        Card,
        CardPresent,
        mVisa,
        Pos,
        POS,
        Pos_Simulator,
        Pull,
        Push,
        QR,
        SMS,
        Wallet,
        Web,
        UPG,
        CardPayment,
        Tahweel,
        MOMO,
        Mwallet,
        PartnerIntegration,
        BackOffice,
        MIGS,
    }
}
