/*
 * Nests supported terminal types in a class: POS is 1 and mPos is 2.
 */
namespace Common.Constants
{
    public class Enums
    {
        public enum SupportedTerminalType
        {
            POS = 1,
            mPos = 2
        }
    }
}
