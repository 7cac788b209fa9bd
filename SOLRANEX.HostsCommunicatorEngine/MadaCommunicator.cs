/*
 * Adds nothing to HostsCommunicatorWithVariables but a static settable Instance, which is null
 * until something assigns it.
 */
namespace SOLRANEX.HostsCommunicatorEngine
{
    public class MadaCommunicator : HostsCommunicatorWithVariables
    {
        public static HostsCommunicatorWithVariables Instance { get; set; }
    }
}
