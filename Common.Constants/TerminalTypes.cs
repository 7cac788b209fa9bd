namespace Common.Constants
{
    public enum TerminalTypes
    {
        EcommerceDynamicQR,
        EcommerceMonthly,
        EcommercePOS,
        EcommerceStaticQR,
    }
}
