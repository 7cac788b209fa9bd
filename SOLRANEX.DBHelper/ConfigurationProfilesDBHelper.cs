/*
 * Copies configuration profiles and exports them as XML. Cloning inserts a copy of the profile row
 * and then copies its value rows under the new id in one INSERT ... SELECT. Export builds a
 * Configuration element that holds every parameter with at least one value in the profile. File
 * parameters give file details, defined tables give rows of cells, and other types give plain
 * values.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using System;
using System.Linq;
using System.Xml.Linq;
using SOLRANEX.Utilities;

namespace SOLRANEX.DBHelper
{
    public static class ConfigurationProfilesDBHelper
    {
        /// <summary>
        /// Copies the profile with its parameter values (a file value names the same file); returns the copy's id
        /// </summary>
        public static int CloneConfigurationProfile(int configurationProfileId)
        {
            var profile = GetConfigurationProfile(configurationProfileId);
            profile.LastModifiedDate = DateTime.Now;
            // Insert is used instead of Save so the copy gets a new row even though its Id is
            // already set. The cast assumes the new id fits in an int.
            var id = (int)DataAccess.Insert(profile, "Id");
            // This must run after the insert, because each copied value row needs the new id. File
            // values keep their file id, so both profiles name the same stored file.
            DataAccess.Execute("INSERT INTO \"ConfigurationProfileParamter\" (\"ConfigurationProfileId\", \"ParameterId\", \"ParamterValue\", \"RowId\", \"ColoumnId\") " +
                "SELECT @id, \"ParameterId\", \"ParamterValue\", \"RowId\", \"ColoumnId\" FROM \"ConfigurationProfileParamter\" WHERE \"ConfigurationProfileId\" = @configurationProfileId ORDER BY \"Id\"",
                new { id, configurationProfileId });
            return id;
        }

        /// <summary>
        /// The configuration a terminal takes: each parameter of the profile with its values (a table's cells by row and column name,
        /// a file's id, name, category and MD5 for the terminal to fetch it), for the terminal and merchant named
        /// </summary>
        public static string ExportConfigurationXML(long configId, string workingItemName, string merchantId)
        {
            var profile = GetConfigurationProfile(configId);
            // An unknown id gives null instead of an empty document.
            if (profile == null)
                return null;
            var parameters = ParametersDBHelper.GetAllParameters();
            var values = ConfigurationProfileParamtersDBHelper.GetAllConfigurationProfileParamters(profile.Id);
            var configuration = new XElement("Configuration", new XAttribute("Version", profile.ConfigurationVersion ?? string.Empty),
                new XAttribute("TerminalId", workingItemName ?? string.Empty), new XAttribute("MerchantId", merchantId ?? string.Empty));
            // Values are matched to parameters by RefrenceId, not by Id, and a parameter with no
            // value in this profile is left out.
            foreach (var parameter in parameters.Where(p => values.Any(v => v.ParameterId == p.RefrenceId)))
            {
                var element = new XElement("Parameter", new XAttribute("Name", parameter.Name ?? string.Empty), new XAttribute("Type", parameter.Type ?? string.Empty));
                var parameterValues = values.Where(v => v.ParameterId == parameter.RefrenceId).ToList();
                if (parameter.Type == TerminalConstants.File)
                {
                    foreach (var value in parameterValues)
                    {
                        int fileId;
                        // A value that is not an integer, or that names no stored file, adds no
                        // File element.
                        var file = int.TryParse(value.ParamterValue, out fileId) ? TerminalFilesDBHelper.GetTerminalFile(fileId) : null;
                        // The Md5 attribute is the hash that DataUtility computes over the file
                        // content, using an empty byte array when the content is null.
                        if (file != null)
                            element.Add(new XElement("File", new XAttribute("Id", file.ID), new XAttribute("Name", file.FileName ?? string.Empty),
                                new XAttribute("CategoryId", file.TerminalFileCategoryId?.ToString() ?? string.Empty), new XAttribute("Md5", DataUtility.GetHashFromFile(file.FileContent ?? new byte[0]))));
                    }
                }
                else if (parameter.Type == ConfigParameterTypeEnum.DefinedTable.ToString())
                {
                    var columns = DefinedTableDBHelper.GetAllDefinedTables(parameter.RefrenceId);
                    // Values are grouped into rows by RowId, with null counted as row 0, and cells
                    // are sorted by ColoumnId. A column with no defined name is named by its
                    // number, so ColoumnId 3 gives the Name "3".
                    foreach (var row in parameterValues.GroupBy(v => v.RowId ?? 0).OrderBy(r => r.Key))
                        element.Add(new XElement("Row", new XAttribute("Id", row.Key), row.OrderBy(c => c.ColoumnId).Select(c => new XElement("Cell",
                            new XAttribute("Name", columns.Where(col => col.ColId == c.ColoumnId).Select(col => col.Name).FirstOrDefault() ?? Convert.ToString(c.ColoumnId)), c.ParamterValue))));
                }
                else
                {
                    // Any other type gives one Value element per stored value, in the Id order in
                    // which the values were read.
                    foreach (var value in parameterValues)
                        element.Add(new XElement("Value", value.ParamterValue));
                }
                configuration.Add(element);
            }
            return configuration.ToString();
        }

        public static ConfigurationProfile GetConfigurationProfile(long configProfileId)
        {
            return DataAccess.QueryFirst<ConfigurationProfile>("SELECT * FROM \"ConfigurationProfile\" WHERE \"Id\" = @configProfileId", new { configProfileId });
        }

        public static void SaveConfigurationProfile(ConfigurationProfile profile)
        {
            DataAccess.Save(profile, "Id");
        }
    }
}
