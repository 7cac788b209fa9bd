namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// PayMob's payment key
    /// </summary>
    public class PayMobPaymentKeyRes
    {
        public string token { get; set; }
    }
}
