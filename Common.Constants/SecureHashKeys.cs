namespace Common.Constants
{
    /// <summary>
    /// The names of the fields that a PWMS request's secure hash is made of
    /// </summary>
    public enum SecureHashKeys
    {
        Amount,
        CI,
        Channel2,
        ChannelID,
        ChannelId,
        IdentificationNumber,
        MID,
        MerchantId,
        MerchantName,
        MobileNo,
        MobileNumber,
        MobileTransactionId,
        Msisdn,
        MsisdnIsr,
        NationalIdentity,
        PINCode,
        Scheme,
        To,
        TransactionID,
        TxnId,
        UserName
    }
}
