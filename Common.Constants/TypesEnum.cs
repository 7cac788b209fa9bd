/*
 * Wraps the nested MerchantType enum; the values 2 and 3 have no name.
 */
namespace Common.Constants
{
    public class TypesEnum
    {
        public enum MerchantType
        {
            POS = 1,
            Aggregator = 4,
            SubAggregator = 5
        }
    }
}
