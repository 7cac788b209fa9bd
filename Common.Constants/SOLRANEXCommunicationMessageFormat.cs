namespace Common.Constants
{
    /// <summary>
    /// Message format enum with one member, TahweelGateway, valued 0.
    /// </summary>
    public enum SOLRANEXCommunicationMessageFormat
    {
        TahweelGateway,
    }
}
