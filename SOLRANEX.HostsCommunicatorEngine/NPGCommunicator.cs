namespace SOLRANEX.HostsCommunicatorEngine
{
    public class NPGCommunicator : HostsCommunicatorWithVariables
    {
        public static HostsCommunicatorWithVariables Instance { get; set; }
    }
}
