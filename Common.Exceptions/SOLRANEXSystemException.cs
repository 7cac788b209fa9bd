/*
 * System-level exception kind under the shared base type; both constructors forward message and
 * inner exception unchanged.
 */
using System;

namespace Common.Exceptions
{
    public class SOLRANEXSystemException : SOLRANEXException
    {
        public SOLRANEXSystemException(string message) : base(message)
        {
        }

        public SOLRANEXSystemException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
