namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// PayMob's transaction of a payment: whether it waits for the payer (pending), succeeded, and where the payer confirms
    /// it
    /// </summary>
    public class PayMobPayRes
    {
        public long id { get; set; }
        public bool pending { get; set; }
        public bool success { get; set; }
        public string redirect_url { get; set; }
    }
}
