namespace SOLRANEX.HostsCommunicatorEngine
{
    public class EPGCommunicator : HostsCommunicatorWithVariables
    {
    }
}
