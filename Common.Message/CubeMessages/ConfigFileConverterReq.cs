namespace Common.Message.CubeMessages
{
    /// <summary>
    /// Asks for the terminal's configuration as JSON
    /// </summary>
    public class ConfigFileConverterReq : CubeTerminalRequestBase
    {
    }
}
