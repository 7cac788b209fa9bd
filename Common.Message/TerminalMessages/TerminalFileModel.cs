/*
 * Describes a file by FileId and FileName with two parameter links; paramterId is nullable, while
 * paramterRefrenceId is not and defaults to 0.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class TerminalFileModel
    {
        public int FileId { get; set; }
        public string FileName { get; set; }
        public int? paramterId { get; set; }
        public int paramterRefrenceId { get; set; }
    }
}
