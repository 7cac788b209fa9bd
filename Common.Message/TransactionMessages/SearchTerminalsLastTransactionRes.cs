/*
 * Returns SearchTerminalsLastTransactionResult rows and a TotalCount. The list property is null
 * until assigned, since nothing here creates it.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchTerminalsLastTransactionRes : TransformResponseBase
    {
        public List<SearchTerminalsLastTransactionResult> TerminalsLastTransactionList { get; set; }
        public int TotalCount { get; set; }
    }
}
