/*
 * Names the entity counts that can be requested, numbered 0 to 9 in declaration order from
 * AllowedMerchantTerminal to Terminals. Terminal (8) and Terminals (9) are separate values.
 */
namespace Common.Constants
{
    public enum CountEntities
    {
        AllowedMerchantTerminal,
        GetNotUpdatedTerminalsCount,
        GetUpdatedTerminalsCount,
        MerchantDigitalQrwithmVisa,
        TerminalAssociatedWithAccount,
        TerminalRelativeDigitalQrwithmVisa,
        DigitalQRRelatedTerminals,
        NumberOfTerminalsLinkedTomVisaAccount,
        Terminal,
        Terminals,
    }
}
