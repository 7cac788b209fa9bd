namespace Common.Constants
{
    /// <summary>
    /// SMS sending kinds numbered by order. Case variants are separate values: IVAS 2 and IVas 3,
    /// UPG 11 and Upg 13.
    /// </summary>
    public enum SMSAPIType
    {
        BankNotificationSMSManager,
        Default,
        IVAS,
        IVas,
        MOMOPay,
        NPG,
        PayfortSms,
        SmartGateway,
        SMTC,
        Twilio,
        TwilioRest,
        UPG,
        Vodafone,
        Upg,
        Mobile,
    }
}
