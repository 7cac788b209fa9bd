/*
 * Technical exception kind with only a message constructor, so no inner exception can be attached.
 */
namespace Common.Exceptions
{
    public class SOLRANEXTechnicalException : SOLRANEXException
    {
        public SOLRANEXTechnicalException(string message) : base(message)
        {
        }
    }
}
