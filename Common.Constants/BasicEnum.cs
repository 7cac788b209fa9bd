namespace Common.Constants
{
    /// <summary>
    /// Helpers over the enums (FetchLookup imports EnumHelper's members statically)
    /// </summary>
    public class BasicEnum
    {
        public static class EnumHelper
        {
        }
    }
}
