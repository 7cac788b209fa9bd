/*
 * Returns SearchCommunicationLog rows in Logs plus a TotalCount that is set apart from the list's
 * length.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TahweelMessages
{
    public class CommunicationLogSearchPWMSRes : TransformResponseBase
    {
        public List<SearchCommunicationLog> Logs { get; set; }
        public int TotalCount { get; set; }
    }
}
