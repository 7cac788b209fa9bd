namespace SOLRANEX.HostsCommunicatorEngine
{
    public class NPSCommunicator : HostsCommunicatorWithVariables
    {
        public static HostsCommunicatorWithVariables Instance { get; set; }
    }
}
