namespace Common.Message.BEEMessages
{
    /// <summary>
    /// Asks BEE (BillerServices) for a biller's services
    /// </summary>
    public class BEEBillerServicesExReq
    {
        public long BillerId { get; set; }
    }
}
