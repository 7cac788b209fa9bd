/*
 * Lists identity communicator actions; the single member, CheckToken, has value 0.
 */
namespace Common.Constants
{
    public enum IdentityCommunicatorActions
    {
        CheckToken,
    }
}
