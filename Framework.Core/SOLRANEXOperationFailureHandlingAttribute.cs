using System;

namespace Framework.Core
{
    /// <summary>
    /// Marks how an operation's failures are handled (SOLRANEXFailureHandlingConstants)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SOLRANEXOperationFailureHandlingAttribute : Attribute
    {
        public SOLRANEXOperationFailureHandlingAttribute(string failureHandling)
        {
            FailureHandling = failureHandling;
        }

        public string FailureHandling { get; private set; }
    }
}
