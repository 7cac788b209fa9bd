using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a ConfigurationProfile row
    /// </summary>
    public class ConfigurationProfile : Common.DbPropertyLayer.ConfigurationProfile
    {
        [NotMapped]
        public string CompressedVersionMD5 { get { return CompressedVersionMd5; } set { CompressedVersionMd5 = value; } }
        [NotMapped]
        public string VersionMD5 { get { return VersionMd5; } set { VersionMd5 = value; } }
    }
}
