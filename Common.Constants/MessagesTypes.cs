/*
 * Declares one message type, Refund, with default value 0.
 */
namespace Common.Constants
{
    public enum MessagesTypes
    {
        Refund,
    }
}
