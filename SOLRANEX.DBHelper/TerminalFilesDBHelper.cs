using Common.Constants;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TerminalFilesDBHelper
    {
        /// <summary>
        /// The file; where a terminal, a configuration profile or a template is given, only when it is one of that configuration's files
        /// </summary>
        public static TerminalFile GetTerminalFile(int fileId, long? nodeId = null, int? configId = null, int? templateId = null)
        {
            var scoped = nodeId > 0 || configId > 0 || templateId > 0;
            return DataAccess.QueryFirst<TerminalFile>("SELECT f.* FROM \"TerminalFile\" f WHERE f.\"ID\" = @fileId AND (NOT @scoped OR EXISTS (" +
                "SELECT 1 FROM \"ConfigurationProfileParamter\" v JOIN \"Parameter\" p ON p.\"Id\" = v.\"ParameterId\" AND p.\"Type\" = @fileType " +
                "WHERE v.\"ParamterValue\" = f.\"ID\"::text AND v.\"ConfigurationProfileId\" IN (SELECT \"ConfigurationProfile_Id\" FROM \"Terminal\" WHERE \"NodeId\" = @nodeId::bigint " +
                "UNION SELECT @configId::int UNION SELECT \"ConfigurationProfile_Id\" FROM \"TerminalTemplate\" WHERE \"Id\" = @templateId::int)))",
                new { fileId, scoped, fileType = TerminalConstants.File, nodeId, configId, templateId });
        }

        /// <summary>
        /// The file of the name among the configuration profile's files
        /// </summary>
        public static TerminalFile GetTerminalFile(int configId, string fileName)
        {
            return DataAccess.QueryFirst<TerminalFile>("SELECT f.* FROM \"TerminalFile\" f JOIN \"ConfigurationProfileParamter\" v ON v.\"ParamterValue\" = f.\"ID\"::text " +
                "JOIN \"Parameter\" p ON p.\"Id\" = v.\"ParameterId\" AND p.\"Type\" = @fileType WHERE v.\"ConfigurationProfileId\" = @configId AND f.\"FileName\" = @fileName LIMIT 1",
                new { configId, fileName, fileType = TerminalConstants.File });
        }

        /// <summary>
        /// Adds the file, or updates it where it has an id; returns its id
        /// </summary>
        public static long SaveTerminalFile(TerminalFile file)
        {
            return DataAccess.Save(file, "ID");
        }
    }
}
