namespace Common.Constants
{
    /// <summary>
    /// The terminal types by the ids the terminals store; the names the parts use for one type share its id.
    /// The order of the names that share an id is the one in which the runtime's name of the id (ToString) is the type's
    /// own (MobilePOS, DesktopPOS, PayLink, DigQR, Web, VPos): keep it.
    /// </summary>
    public enum TerminalTypes
    {
        FullPinPad = 101,
        MobilePOS = 101,
        EcommerceMonthly = 101,
        Agent = 101,
        DesktopPOS = 102,
        STOREOne = 102,
        POS = 102,
        EcommerceStaticQR = 102,
        Attend = 102,
        PayLink = 103,
        EcommerceDynamicQR = 103,
        EcommercePOS = 104,
        DigitalQR = 104,
        Digital_Qr = 104,
        POSM_POS = 104,
        TahweelPay = 104,
        DigQR = 104,
        Web = 105,
        Cashier = 105,
        VPOS = 106,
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
        POSTerminal = 107,
        R2P = 120,
        SecondGeneration,
        SoftPOS,
        ThirdGeneration,
        APPSTORE,
        ECOMMERCE,
        Sdk,
        UPG,
    }
}
