/*
 * Result of a communication log search: the matching SearchCommunicationLog entries, a TotalCount
 * kept apart from the list, a message and a success flag.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class CommunicationLogSearchExtRes
    {
        public List<SearchCommunicationLog> Logs { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        public int TotalCount { get; set; }
    }
}
