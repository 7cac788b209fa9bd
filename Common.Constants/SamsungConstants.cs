namespace Common.Constants
{
    /// <summary>
    /// Class that only nests the TrasnactionType enum, with None 0 and Refund 1.
    /// </summary>
    public class SamsungConstants
    {
        public enum TrasnactionType
        {
        None,
        Refund,
        }
    }
}
