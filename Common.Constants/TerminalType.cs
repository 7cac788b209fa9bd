namespace Common.Constants
{
    public enum TerminalType
    {
        DemoTerminal,
    }
}
