/*
 * A configuration profile version, with MD5 values for its plain and compressed forms and a
 * nullable last-modified date.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ConfigurationProfile
    {
        public string CompressedVersionMd5 { get; set; }
        public string ConfigurationVersion { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public string VersionMd5 { get; set; }
        public int Id { get; set; }
    }
}
