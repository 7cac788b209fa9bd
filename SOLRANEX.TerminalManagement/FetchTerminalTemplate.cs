/*
 * Reads one terminal template by id and fills the response with the template, the name of its
 * terminal type and, when requested, the terminals assigned to it. The non-generic class fixes the
 * concrete request and response message types, while the generic class does the work in Execute.
 */
using System.Data.SqlTypes;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using Common.Constants;
using Common.Exceptions;
using Newtonsoft.Json;


namespace SOLRANEX.TerminalManagement
{
    public class FetchTerminalTemplate: FetchTerminalTemplate<FetchTerminalTemplateReq, FetchTerminalTemplateRes>
    {

    }
    public class FetchTerminalTemplate<T, R> : TransformOperationBase<T, R>
            where T : Common.Message.TerminalMessages.FetchTerminalTemplateReq, new()
            where R : Common.Message.TerminalMessages.FetchTerminalTemplateRes, new()
    {

        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Template = TerminalTemplateDBHelper.GetTerminalTemplate(requestParameter.TemplateId);
            // TerminalTypeName stays empty when the template is missing, has no type id, or its
            // type record is not found.
            responseParameter.TerminalTypeName = string.Empty;
            if(responseParameter.Template!=null)
            {
                if(responseParameter.Template.TerminalType_Id!=null)
                {
                    var type = TerminalTypeDBHelper.GetTerminalType(responseParameter.Template.TerminalType_Id.Value);
                    if (type != null)
                        responseParameter.TerminalTypeName = type.TypeName;
                }
            }
            // Assigned terminals are fetched only when the request asks for them and the template
            // exists; otherwise the property keeps whatever value the response was constructed
            // with.
            if(requestParameter.IncludeAssignedTerminals && responseParameter.Template!=null)
            {
                responseParameter.AssignedTerminals = TerminalAssignedTemplatesDBHelper.GetTemplateAssignedTerminals(requestParameter.TemplateId);
            }
        }
    }
}
