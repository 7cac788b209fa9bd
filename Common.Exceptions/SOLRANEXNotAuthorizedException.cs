/*
 * Exception kind for refused authorization, under the shared base type; both constructors forward
 * message and inner exception unchanged.
 */
using System;

namespace Common.Exceptions
{
    public class SOLRANEXNotAuthorizedException : SOLRANEXException
    {
        public SOLRANEXNotAuthorizedException(string message) : base(message)
        {
        }

        public SOLRANEXNotAuthorizedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
