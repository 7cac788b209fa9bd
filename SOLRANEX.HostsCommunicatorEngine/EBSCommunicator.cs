/*
 * EBS host communicator; its settable Instance may hold any base-class communicator.
 */
namespace SOLRANEX.HostsCommunicatorEngine
{
    public class EBSCommunicator : HostsCommunicatorWithVariables
    {
        public static HostsCommunicatorWithVariables Instance { get; set; }
    }
}
