/*
 * Nests transaction kinds in a class and numbers them from 1: AccountSetup is 1 and StartSession
 * is 2.
 */
namespace Common.Constants
{
    public class ApplePayConstants
    {
        public enum TrasnactionType
        {
            AccountSetup = 1,
            StartSession,
        }
    }
}
