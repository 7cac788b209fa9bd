namespace Common.Constants
{
    public enum TransactionType
    {
        ApplyMasterpassPayment,
        CashOut,
        CashOutAtMerchant,
        CashOutInclusiveFee,
        CashOutWithCrossBank,
        DomesticFundTransferToWallet,
        WithdrawalAtATM,
        R2P,
    }
}
