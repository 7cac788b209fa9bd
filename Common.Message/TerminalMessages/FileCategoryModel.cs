/*
 * Groups TerminalFileModel files under one category, whose CategoryId is nullable.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FileCategoryModel
    {
        public int? CategoryId { get; set; }
        public List<TerminalFileModel> FileList { get; set; }
        public string CategoryName { get; set; }
    }
}
