namespace Common.Constants
{
    /// <summary>
    /// Four short type codes by order: DQR 0, MPOS 1, POS 2, WT 3.
    /// </summary>
    public enum TerminalTypeEnum
    {
        DQR,
        MPOS,
        POS,
        WT,
    }
}
