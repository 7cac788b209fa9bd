namespace Common.DbPropertyLayer
{
    /// <summary>
    /// An aggregator AMS transaction as the AMS services store it (table "AggAMSTransaction"); the settlement reads it as AggAMSTransactions
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Table("AggAMSTransaction")]
    public class AggAMSTransaction : AggAMSTransactions
    {
    }
}
