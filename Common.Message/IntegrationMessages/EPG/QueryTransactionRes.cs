namespace Common.Message.IntegrationMessages.EPG
{
    /// <summary>
    /// The EPG's answer to a transaction query (the JSON in EPGRes.Response)
    /// </summary>
    public class QueryTransactionRes
    {
        public QueryTransaction Transaction { get; set; }

        public class QueryTransaction
        {
            public QueryStatus Status { get; set; }
        }

        public class QueryStatus
        {
            public string Identifier { get; set; }
        }
    }
}
