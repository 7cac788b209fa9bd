/*
 * Nests a transaction type enum in which None is 0, the default.
 */
namespace Common.Constants
{
    public class RENMETECTouchPointConstants
    {
        public enum TrasnactionType
        {
            None,
            Balance,
            Refund
        }
    }
}
