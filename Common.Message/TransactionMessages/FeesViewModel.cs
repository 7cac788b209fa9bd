using Common.DbPropertyLayer;

namespace Common.Message.TransactionMessages
{
    /// <summary>
    /// A fee as the fees screens and the settlement read it (table "Fees")
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Table("Fees")]
    public class FeesViewModel : Fees
    {
    }
}
