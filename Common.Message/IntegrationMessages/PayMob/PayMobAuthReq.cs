namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// PayMob's authentication request (POST api/auth/tokens): the merchant's API key
    /// </summary>
    public class PayMobAuthReq
    {
        public string api_key { get; set; }
    }
}
