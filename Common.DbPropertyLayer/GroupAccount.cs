namespace Common.DbPropertyLayer
{
    /// <summary>
    /// An account of a bank's group (BankGroup)
    /// </summary>
    public class GroupAccount
    {
        public long Id { get; set; }
        public long GroupId { get; set; }
        public string AccountNumber { get; set; }
    }
}
