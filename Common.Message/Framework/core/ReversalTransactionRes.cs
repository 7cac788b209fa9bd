/*
 * Response whose Success reports whether the reversal succeeded.
 */
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class ReversalTransactionRes : ResponseBase
    {
        public bool Success { get; set; }
    }
}
