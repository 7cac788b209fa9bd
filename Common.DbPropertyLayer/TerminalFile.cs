/*
 * Holds a named file's raw bytes with its id and a category id that may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TerminalFile
    {
        public byte[] FileContent { get; set; }
        public string FileName { get; set; }
        public int ID { get; set; }
        public int? TerminalFileCategoryId { get; set; }
    }
}
