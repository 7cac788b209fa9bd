/*
 * Business-rule exception under the shared base type; both constructors only forward the message
 * and inner exception to it.
 */
using System;

namespace Common.Exceptions
{
    public class SOLRANEXBusinessException : SOLRANEXException
    {
        public SOLRANEXBusinessException(string message) : base(message)
        {
        }

        public SOLRANEXBusinessException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
