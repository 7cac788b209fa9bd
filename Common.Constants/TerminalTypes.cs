namespace Common.Constants
{
    /// <summary>
    /// The terminal types by the ids the terminals store; the names the parts use for one type share its id
    /// </summary>
    public enum TerminalTypes
    {
        MobilePOS = 101,
        Agent = 101,
        FullPinPad = 101,
        EcommerceMonthly = 101,
        DesktopPOS = 102,
        Attend = 102,
        STOREOne = 102,
        EcommerceStaticQR = 102,
        PayLink = 103,
        EcommerceDynamicQR = 103,
        DigQR = 104,
        POSM_POS = 104,
        TahweelPay = 104,
        EcommercePOS = 104,
        Web = 105,
        Cashier = 105,
        VPos = 106,
        POSM_POS_VPOS = 106,
        VPOSALite = 106,
        AnyTerminal = 107,
        DynamicIPOS = 108,
        FixedIPOS = 109,
        FLPOS = 110,
        PublicQR = 111,
        SmartPOS = 112,
        VirtualPOS = 113,
        WLPOS = 114,
        AEPS = 115,
        MicroATM = 116,
        MOTO = 117,
        NON_MADA_POS = 118,
        OTHER_POS = 119,
        DigitalQR = DigQR,
        Digital_Qr = DigQR,
        POS = DesktopPOS,
        VPOS = VPos,
    }
}
