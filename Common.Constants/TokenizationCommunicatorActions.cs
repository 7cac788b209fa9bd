namespace Common.Constants
{
    /// <summary>
    /// Five action members numbered 0 to 4 in declaration order, starting with Create.
    /// </summary>
    public enum TokenizationCommunicatorActions
    {
        Create,
        CreatePaymentToken,
        GetPaymentToken,
        GetSingle,
        GetPaymentTokenApi,
    }
}
