using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ConfigurationProfileParamtersDBHelper
    {
        public static void DeleteConfigurationProfileParamter(ConfigurationProfileParamter parameter)
        {
            DataAccess.Execute("DELETE FROM \"ConfigurationProfileParamter\" WHERE \"Id\" = @Id", new { parameter.Id });
        }

        /// <summary>
        /// The parameter values of the configuration profile
        /// </summary>
        public static List<ConfigurationProfileParamter> GetAllConfigurationProfileParamters(int configurationProfileId)
        {
            return DataAccess.Query<ConfigurationProfileParamter>("SELECT * FROM \"ConfigurationProfileParamter\" WHERE \"ConfigurationProfileId\" = @configurationProfileId ORDER BY \"Id\"",
                new { configurationProfileId });
        }

        public static void SaveConfigurationProfileParamter(ConfigurationProfileParamter parameter)
        {
            DataAccess.Save(parameter, "Id");
        }
    }
}
