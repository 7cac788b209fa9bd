/*
 * Holds audit detail message keys as string constants, each valued with its own identifier.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class AuditDetailsConstants
    {
        public const string DefaultMessage = "DefaultMessage";
        public const string MessageForAdd = "MessageForAdd";
    }
}
