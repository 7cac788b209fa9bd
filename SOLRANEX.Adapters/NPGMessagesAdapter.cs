/*
 * Declares the NPG adapter; it adds nothing to MessagesAdapter.
 */
namespace SOLRANEX.Adapters
{
    public class NPGMessagesAdapter : MessagesAdapter
    {
    }
}
