/*
 * Creates, updates or soft-deletes a terminal template. Validation rejects a request without a
 * template, BeforeExecute rejects a name that the name check reports as taken, and Execute
 * branches on whether a stored template is found for the request's id. Deleting removes the
 * template's terminal assignments and flags the template deleted in one transaction; an update
 * copies name and bank and fills in the terminal type only when none is stored. A new template
 * gets a clone of the configuration profile of its terminal type's default template.
 */
using TerminalType = Common.DbPropertyLayer.TerminalType;
using SOLRANEX.DBHelper;
using Common.Constants;
using Framework.Core;
using Common.Message.TerminalMessages;
using Common.Exceptions;
using System.Linq;
using Common.DbPropertyLayer;
using System.Transactions;

namespace SOLRANEX.TerminalManagement
{
    public class SaveTerminalTemplate<T, R> : TransformOperationBase<T, R>
        where T : SaveTerminalTemplateReq, new()
            where R : SaveTerminalTemplateRes, new()
    {
        #region --Methods--

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.Template == null)
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // The template's own id is passed along with the name, and any non-null result is
            // treated as a name clash.
            if (TerminalTemplateDBHelper.CheckTerminalTemplateName(requestParameter.Template.Id, requestParameter.Template.TemplateName) != null)
                throw new SOLRANEXBusinessException(TerminalConstants.TemplateWithSameName);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            TerminalTemplate registeredTemplate = null;
            // Only a positive id is looked up; a zero or unmatched id falls through to the create
            // branch.
            if (requestParameter.Template.Id > 0)
                registeredTemplate = TerminalTemplateDBHelper.GetTerminalTemplate(requestParameter.Template.Id);

            if (registeredTemplate != null)
            {
                //Delete template
                if (requestParameter.Template.IsDeleted)
                {
                    // The assignment deletions and the deleted flag commit together or not at all.
                    using (TransactionScope transaction = new TransactionScope())
                    {
                        var templateAssignedTerminals = TerminalAssignedTemplatesDBHelper.GetTemplateAssignedTerminals(requestParameter.Template.Id);
                        if (templateAssignedTerminals != null && templateAssignedTerminals.Any())
                        {
                            templateAssignedTerminals.ForEach(p =>
                            {
                                TerminalAssignedTemplatesDBHelper.Delete(p);
                            });
                        }

                        // The template row is kept and only flagged as deleted.
                        registeredTemplate.IsDeleted = true;
                        TerminalTemplateDBHelper.SaveTerminalTemplate(registeredTemplate);
                        transaction.Complete();
                    }
                }
                else
                {
                    registeredTemplate.TemplateName = requestParameter.Template.TemplateName;
                    registeredTemplate.BankId = requestParameter.Template.BankId;
                    // A stored terminal type is not overwritten; the request's type is used only
                    // when none is stored.
                    if (registeredTemplate.TerminalType_Id == null || !registeredTemplate.TerminalType_Id.HasValue)
                    {
                        if (requestParameter.Template.TerminalType_Id.HasValue)
                            registeredTemplate.TerminalType_Id = requestParameter.Template.TerminalType_Id;
                    }
                    TerminalTemplateDBHelper.SaveTerminalTemplate(registeredTemplate);
                }
            }
            //Save new template 
            else
            {
                bool saved = false;
                // Creating needs a full chain: a terminal type id, a positive value, a stored
                // type, a default template id on that type and the default template itself; any
                // gap leaves saved false.
                if (requestParameter.Template.TerminalType_Id.HasValue)
                {
                    TerminalType terminalType = null;
                    if (requestParameter.Template.TerminalType_Id.Value > 0)
                        terminalType = TerminalTypeDBHelper.GetTerminalType(requestParameter.Template.TerminalType_Id.Value, default(bool?));

                    if (terminalType != null)
                    {
                        if (terminalType.TerminalTemplate_Id.HasValue)
                        {
                            TerminalTemplate Defaulttemplate = TerminalTemplateDBHelper.GetTerminalDefaultTemplate(terminalType.TerminalTemplate_Id.Value);
                            if (Defaulttemplate != null)
                            {
                                using (TransactionScope transaction = new TransactionScope())
                                {
                                    // The new template gets its own copy of the default template's
                                    // profile rather than sharing it.
                                    int profileId = ConfigurationProfilesDBHelper.CloneConfigurationProfile(Defaulttemplate.ConfigurationProfile_Id);
                                    requestParameter.Template.ConfigurationProfile_Id = profileId;
                                    TerminalTemplateDBHelper.SaveTerminalTemplate(requestParameter.Template);
                                    saved = true;
                                    transaction.Complete();
                                }
                            }
                        }
                    }
                }
                // A create request that could not be completed is reported as an invalid request.
                if (!saved)
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

        }
        #endregion
    }
}
