namespace Common.Constants
{
    /// <summary>
    /// Routing outcomes numbered by declaration order; Success is 2, not 0, so
    /// default(RoutingResult) is InvalidResponse.
    /// </summary>
    public enum RoutingResult
    {
        InvalidResponse,
        TIME_OUT,
        Success,
        HostTimeUnsatisfy,
        UnableToReceiveResponse,
        UnableToSendRequest,
    }
}
