/*
 * A host communicator that declares nothing and takes all behaviour from
 * HostsCommunicatorWithVariables.
 */
namespace SOLRANEX.HostsCommunicatorEngine
{
    public class SamsungCommunicator : HostsCommunicatorWithVariables
    {
    }
}
