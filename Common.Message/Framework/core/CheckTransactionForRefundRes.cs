/*
 * Response with no fields of its own beyond its base type.
 */
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class CheckTransactionForRefundRes : ResponseBase
    {
    }
}
