/*
 * Links one stored file, by name, path and description, to an order through the non-nullable
 * OrderId.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class OrderDocuments
    {
        public long Id { get; set; }
        public string DocumentFileName { get; set; }
        public string DocumentFilePath { get; set; }
        public string FileDescription { get; set; }
        public long OrderId { get; set; }
    }
}
