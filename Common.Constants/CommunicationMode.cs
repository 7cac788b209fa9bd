/*
 * Lists communication modes; the single member, Host, has value 0.
 */
namespace Common.Constants
{
    public enum CommunicationMode
    {
        Host,
    }
}
