using System;
using System.Collections.Generic;

namespace Common.Constants
{
    /// <summary>
    /// Three string constants, each valued with its own name. As const fields, they are copied into
    /// calling assemblies at compile time, so a change needs those assemblies rebuilt.
    /// </summary>
    public class TransactionModuleConstants
    {
        public const string BulkDisputeTransactionActionName = "BulkDisputeTransactionActionName";
        public const string DisputeTransactionActionName = "DisputeTransactionActionName";
        public const string TransactionsControllerName = "TransactionsControllerName";
    }
}
