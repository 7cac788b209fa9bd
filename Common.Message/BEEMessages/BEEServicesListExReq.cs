namespace Common.Message.BEEMessages
{
    /// <summary>
    /// Asks BEE (ServicesList) for its services changed since a list version (0: all)
    /// </summary>
    public class BEEServicesListExReq
    {
        public int ListVersion { get; set; }
    }
}
