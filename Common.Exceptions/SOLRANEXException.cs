/*
 * Root exception type the other exception kinds derive from; its constructors only forward to
 * Exception.
 */
using System;

namespace Common.Exceptions
{
    public class SOLRANEXException : Exception
    {
        public SOLRANEXException(string message) : base(message)
        {
        }

        public SOLRANEXException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
