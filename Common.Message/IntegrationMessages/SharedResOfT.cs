namespace Common.Message.IntegrationMessages
{
    /// <summary>
    /// A host's answer whose body (ResponseStr) reads as T
    /// </summary>
    public class SharedRes<T> : SharedRes
    {
    }
}
