/*
 * Keeps the parameter values that belong to a configuration profile, where each row ties a profile
 * to a parameter by ParameterId. Rows can be deleted, listed, saved, or looked up by parameter
 * name through DataAccess.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ConfigurationProfileParamtersDBHelper
    {
        public static void DeleteConfigurationProfileParamter(ConfigurationProfileParamter parameter)
        {
            // Only the Id of the passed row is read, so its other fields do not change which row
            // is deleted.
            DataAccess.Execute("DELETE FROM \"ConfigurationProfileParamter\" WHERE \"Id\" = @Id", new { parameter.Id });
        }

        /// <summary>
        /// The parameter values of the configuration profile
        /// </summary>
        public static List<ConfigurationProfileParamter> GetAllConfigurationProfileParamters(int configurationProfileId)
        {
            // Ordering by Id keeps the list in the same order on every call.
            return DataAccess.Query<ConfigurationProfileParamter>("SELECT * FROM \"ConfigurationProfileParamter\" WHERE \"ConfigurationProfileId\" = @configurationProfileId ORDER BY \"Id\"",
                new { configurationProfileId });
        }

        public static void SaveConfigurationProfileParamter(ConfigurationProfileParamter parameter)
        {
            DataAccess.Save(parameter, "Id");
        }

        /// <summary>
        /// The value the configuration profile gives the parameter of that name, if any
        /// </summary>
        public static ConfigurationProfileParamter GetConfigurationProfileParamter(int configurationProfileId, ConfigParametersEnum parameter)
        {
            // The enum member's name is matched against Parameter.Name, so renaming a member
            // changes which row is found. Where several rows match, ordering by v.Id with LIMIT 1
            // picks the lowest id.
            return DataAccess.QueryFirst<ConfigurationProfileParamter>("SELECT v.* FROM \"ConfigurationProfileParamter\" v JOIN \"Parameter\" p ON p.\"Id\" = v.\"ParameterId\" " +
                "WHERE v.\"ConfigurationProfileId\" = @configurationProfileId AND p.\"Name\" = @name ORDER BY v.\"Id\" LIMIT 1", new { configurationProfileId, name = parameter.ToString() });
        }
    }
}
