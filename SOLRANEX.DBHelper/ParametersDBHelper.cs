using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ParametersDBHelper
    {
        /// <summary>
        /// The configuration parameters, each with its id as the profiles' values name it and, where a profile is given, the id of its first value there
        /// </summary>
        public static List<Parameter> GetAllParameters(int? configurationProfileId = null)
        {
            return DataAccess.Query<Parameter>("SELECT p.*, p.\"Id\" AS \"RefrenceId\", (SELECT min(v.\"Id\") FROM \"ConfigurationProfileParamter\" v " +
                "WHERE v.\"ParameterId\" = p.\"Id\" AND v.\"ConfigurationProfileId\" = @configurationProfileId::int) AS \"ParamterId\" FROM \"Parameter\" p ORDER BY p.\"DisplayOrder\", p.\"Id\"",
                new { configurationProfileId });
        }
    }
}
