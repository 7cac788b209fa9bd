/*
 * Declares one message channel, BankPortal, with default value 0.
 */
namespace Common.Constants
{
    public enum MessageChanel
    {
        BankPortal,
    }
}
