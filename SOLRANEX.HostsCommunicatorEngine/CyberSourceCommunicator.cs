namespace SOLRANEX.HostsCommunicatorEngine
{
    public class CyberSourceCommunicator : HostsCommunicatorWithVariables
    {
    }
}
