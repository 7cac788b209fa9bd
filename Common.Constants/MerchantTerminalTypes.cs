namespace Common.Constants
{
    /// <summary>
    /// The terminal types (TerminalTypeId) of a merchant's own terminals: its mVisa (digital QR) and its virtual POS
    /// </summary>
    public enum MerchantTerminalTypes
    {
        Mvisa = TerminalTypes.DigQR,
        Vpos = TerminalTypes.VPos,
    }
}
