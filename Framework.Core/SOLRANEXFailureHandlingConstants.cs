/*
 * Holds string names for the ways an operation's failures are handled.
 */
namespace Framework.Core
{
    public class SOLRANEXFailureHandlingConstants
    {
        public const string WithoutConnectionInfo = "WithoutConnectionInfo";
    }
}
