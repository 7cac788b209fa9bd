namespace Common.Constants
{
    /// <summary>
    /// The BEE biller's services; each is the last part of the address a request goes to
    /// </summary>
    public enum BEECommunicatorServices
    {
        ServicesList,
        BillerServices,
    }
}
