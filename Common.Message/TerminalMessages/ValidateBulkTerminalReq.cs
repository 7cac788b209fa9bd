/*
 * Request for checking a bulk terminal upload: the bank, an optional master id, the file name and
 * path, a source flag, a declared count and the terminals as one string.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class ValidateBulkTerminalReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public long? BulkTerminalMasterId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public bool IsFromPortal { get; set; }
        public int TerminalCount { get; set; }
        /// <summary>
        /// Terminals is a single string, and TerminalCount is not derived from it here.
        /// </summary>
        public string Terminals { get; set; }
    }
}
