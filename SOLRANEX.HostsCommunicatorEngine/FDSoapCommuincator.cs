/*
 * Adds nothing, so its connecting, sending and logging all come from
 * HostsCommunicatorWithVariables.
 */
namespace SOLRANEX.HostsCommunicatorEngine
{
    public class FDSoapCommuincator : HostsCommunicatorWithVariables
    {
    }
}
