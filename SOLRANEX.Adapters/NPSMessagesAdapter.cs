/*
 * Declares the NPS adapter; it adds nothing to MessagesAdapter.
 */
namespace SOLRANEX.Adapters
{
    public class NPSMessagesAdapter : MessagesAdapter
    {
    }
}
