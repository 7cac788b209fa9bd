/*
 * Request holding the filters for a terminal search: nullable ids, type and status that stay null
 * when unused, two strings, and the DisplayStart and DisplayLength ints.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchTerminalReq : TransformRequestBase
    {
        /// <summary>
        /// TerminalId is a nullable decimal rather than an integer, which matches the decimal
        /// TerminalId on TerminalSearchModel.
        /// </summary>
        public decimal? TerminalId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The terminal's primary merchant
        /// </summary>
        public int? MerchantRefId { get; set; }
        public long? BankId { get; set; }
        public int? Status { get; set; }
        public int? TerminalTypeId { get; set; }
        public string SerialNumber { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
