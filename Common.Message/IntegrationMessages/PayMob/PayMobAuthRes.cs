namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// PayMob's authentication token, which the order and the payment key name
    /// </summary>
    public class PayMobAuthRes
    {
        public string token { get; set; }
    }
}
