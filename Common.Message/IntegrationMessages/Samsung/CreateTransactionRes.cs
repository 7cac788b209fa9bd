using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Samsung
{
    /// <summary>
    /// Samsung Pay's transaction (resultCode 0 where it was opened): its id, its page and the key that the payer's card is encrypted with
    /// </summary>
    public class CreateTransactionRes
    {
        public string resultCode { get; set; }
        public string resultMessage { get; set; }
        public string id { get; set; }
        public string href { get; set; }
        public EncInfo encInfo { get; set; }

        public class EncInfo
        {
            public string mod { get; set; }
            public string exp { get; set; }
            public string keyId { get; set; }
        }
    }
}
