/*
 * Holds a category of files as a name and an int id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class FileCategory
    {
        public string Name { get; set; }
        public int Id { get; set; }
    }
}
