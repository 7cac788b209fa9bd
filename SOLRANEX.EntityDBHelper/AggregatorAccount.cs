namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a AggregatorAccount row
    /// </summary>
    public class AggregatorAccount : Common.DbPropertyLayer.AggregatorAccount
    {
    }
}
