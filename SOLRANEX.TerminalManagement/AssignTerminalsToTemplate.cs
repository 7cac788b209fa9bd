namespace SOLRANEX.TerminalManagement
{
    using Common.Constants;
    using Common.Message.TerminalMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Definitions.Transform;
    using SOLRANEX.DBHelper;

    /// <summary>
    /// The request / response wrapper class that processes the operation to assign terminals for bulk assigning
    /// </summary>
    public class AssignTerminalsToTemplate : AssignTerminalsToTemplate<AssignTerminalsToTemplateReq, AssignTerminalsToTemplateRes>
    {
    }
}
