using Common.DbPropertyLayer;

namespace Common.Message.AppVersionMessages
{
    /// <summary>
    /// An application version of a search, with its bank's name
    /// </summary>
    public class AppVersionDetails : ApplicationVersion
    {
        public string BankName { get; set; }
        public int TotalCount { get; set; }
    }
}
