/*
 * Wraps a list of FileCategoryModel entries as one object, one of ConfTabItem's known Item types.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FileCatFileCategoryList
    {
        public List<FileCategoryModel> CategoryList { get; set; }
    }
}
