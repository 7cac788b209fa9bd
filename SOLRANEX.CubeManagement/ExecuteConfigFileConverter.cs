using System.Xml.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CubeManagement
{
    public class ExecuteConfigFileConverter : ExecuteConfigFileConverter<ConfigFileConverterReq, ConfigFileConverterRes>
    {
    }

    /// <summary>
    /// The terminal's configuration as JSON: the configuration XML of its profile, as its deploy writes it (for the
    /// terminal's and its merchant's ids), converted to JSON (attributes as "@Name"), with the profile's version
    /// </summary>
    public class ExecuteConfigFileConverter<T, R> : CubeTerminalOperationBase<T, R>
        where T : ConfigFileConverterReq, new()
        where R : ConfigFileConverterRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var configuration = RequestTerminal.ConfigurationProfile_Id.HasValue
                ? ConfigurationProfilesDBHelper.ExportConfigurationXML(RequestTerminal.ConfigurationProfile_Id.Value, RequestTerminal.TerminalId.ToString("0"), RequestMerchant.MerchantId.ToString("0"))
                : null;
            if (string.IsNullOrWhiteSpace(configuration))
                throw new SOLRANEXBusinessException(TerminalModuleConstants.TerminalConfigurationNotFound);

            responseParameter.ConfigurationJson = JsonConvert.SerializeXNode(XElement.Parse(configuration));
            responseParameter.ConfigurationVersionMD5 = ConfigurationProfilesDBHelper.GetConfigurationProfile(RequestTerminal.ConfigurationProfile_Id.Value)?.VersionMd5;
        }
    }
}
