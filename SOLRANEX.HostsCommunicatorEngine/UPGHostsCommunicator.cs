namespace SOLRANEX.HostsCommunicatorEngine
{
    public class UPGHostsCommunicator : HostsCommunicatorWithVariables
    {
    }
}
