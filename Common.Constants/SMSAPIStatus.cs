namespace Common.Constants
{
    /// <summary>
    /// Case variants are distinct values: Failed 0, FAILURE 1, Success 2, SUCCESS 3.
    /// </summary>
    public enum SMSAPIStatus
    {
        Failed,
        FAILURE,
        Success,
        SUCCESS,
    }
}
