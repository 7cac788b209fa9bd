namespace Common.Constants
{
    /// <summary>
    /// The terminal types of a bulk terminal file, by the type ids they store (TerminalTypes): the file's
    /// 1 (web) is mPos, 2 (digital QR) cPos, 3 (desktop POS, 102) pPos and 4 (mobile POS, 101) VirtualTerminal
    /// </summary>
    public enum TerminalType
    {
        DemoTerminal,
        cPos = TerminalTypes.DigQR,
        mPos = TerminalTypes.Web,
        pPos = TerminalTypes.DesktopPOS,
        VirtualTerminal = TerminalTypes.MobilePOS,
    }
}
