using Common.DbPropertyLayer;

namespace Common.Message.InstallmentBinMessages
{
    /// <summary>
    /// An installment BIN of a search, with its bank's name
    /// </summary>
    public class InstallmentBinDetails : InstallmentBin
    {
        public string BankName { get; set; }
        public int TotalCount { get; set; }
    }
}
