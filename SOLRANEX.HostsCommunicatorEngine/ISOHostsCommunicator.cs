namespace SOLRANEX.HostsCommunicatorEngine
{
    public class ISOHostsCommunicator : HostsCommunicatorWithVariables
    {
    }
}
