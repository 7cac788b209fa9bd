namespace SOLRANEX.ISOEngine
{
    /// <summary>
    /// Network management messages (0800), by their network management code (field 70)
    /// </summary>
    public enum NetworkMessages
    {
        LogonRequest = 1,
        LogoffRequest = 2,
        CutoverRequest = 201,
        EchoRequest = 301,
        Logon = LogonRequest,
        Echo = EchoRequest,
    }
}
