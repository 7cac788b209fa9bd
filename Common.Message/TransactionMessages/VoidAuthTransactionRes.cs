/*
 * Response adding one ExternalTxnId string to TransformResponseBase. It stays null until assigned.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class VoidAuthTransactionRes : TransformResponseBase
    {
        public string ExternalTxnId { get; set; }
    }
}
