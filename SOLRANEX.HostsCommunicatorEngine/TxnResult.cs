/*
 * Declares TxnResult as a class with no fields, properties or methods.
 */
using System;
using System.Collections.Generic;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class TxnResult
    {
    }
}
