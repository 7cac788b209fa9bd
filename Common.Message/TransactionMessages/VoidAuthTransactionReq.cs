/*
 * Request holding a TransactionId, a NetworkReference string, and a user name and password carried
 * as plain string properties.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class VoidAuthTransactionReq : TransformRequestBase
    {
        public string NetworkReference { get; set; }
        public int TransactionId { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
    }
}
