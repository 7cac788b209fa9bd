/*
 * Identifies one bulk detail record by Id within bulk master BulkTerminalMasterId; both are longs
 * defaulting to zero.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchBulkTerminalDetailsReq : TransformRequestBase
    {
        public long BulkTerminalMasterId { get; set; }
        public long Id { get; set; }
    }
}
