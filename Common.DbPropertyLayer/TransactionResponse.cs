namespace Common.DbPropertyLayer
{
    /// <summary>
    /// What a host's action code (response code) means, as shown to users
    /// </summary>
    public class TransactionResponse
    {
        public int Id { get; set; }
        public string ActionCode { get; set; }
        public string Description { get; set; }
        public int? Code { get; set; }
    }
}
