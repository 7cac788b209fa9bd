namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// PayMob's order
    /// </summary>
    public class PayMobOrderRes
    {
        public long id { get; set; }
    }
}
