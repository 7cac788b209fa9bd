using System.ComponentModel.DataAnnotations.Schema;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A transaction as read by its id
    /// </summary>
    [Table("Transaction")]
    public class TransactionData : Transaction
    {
    }
}
