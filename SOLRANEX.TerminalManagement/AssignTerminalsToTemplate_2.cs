/*
 * Assigns one terminal template to a set of terminals and copies the template's configuration
 * profile parameters into each terminal's own profile. ValidateRequest loads the template into
 * CurrentTemplate, and Execute then works inside a single TransactionScope. Each requested
 * terminal is linked through AssignTemplateToTerminal. Existing links for terminals left out of
 * the request are deleted, and an empty request removes every link. Parameter additions and
 * changes are collected in ChangedConfParams and saved under one audit by
 * UpdateConfigrationVersion. Terminals whose exported configuration is non-empty are returned with
 * that export and their serial number.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;

namespace SOLRANEX.TerminalManagement
{
    /// <summary>
    /// Generic over request and response types so that subclasses can extend the messages; the base
    /// class calls ValidateRequest before Execute, which relies on the template it loads.
    /// </summary>
    public class AssignTerminalsToTemplate<T, R> : TransformOperationBase<T, R>
        where T : AssignTerminalsToTemplateReq, new()
        where R : AssignTerminalsToTemplateRes, new()
    {
        #region Properties

        /// <summary>
        /// Set in ValidateRequest and read in Execute, so ValidateRequest must run first or this
        /// stays null.
        /// </summary>
        private TerminalTemplate CurrentTemplate { get; set; }

        /// <summary>
        /// Links that already exist between the template and terminals, loaded at the start of
        /// Execute before any link is added or deleted.
        /// </summary>
        private List<TerminalAssignedTemplate> TemplateAssignedTerminals { get; set; }

        /// <summary>
        /// Created at the start of Execute and filled by AddedParamsChangeAction and
        /// ChangedParamsChangeAction as parameters are copied.
        /// </summary>
        private List<AuditConfigurationChangeAction> ChangedConfParams { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// An unknown TemplateId stops the operation with an invalid-request exception before any
        /// database change is made.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            CurrentTemplate = TerminalTemplateDBHelper.GetTerminalTemplate(requestParameter.TemplateId);
            if (CurrentTemplate == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            ChangedConfParams = new List<AuditConfigurationChangeAction>();
            responseParameter.UpdatedTerminals = new List<TerminalNodesModel>();
            // Read before the loop, so it reflects the links as they were before this request, not
            // the ones saved during it.
            TemplateAssignedTerminals = TerminalAssignedTemplatesDBHelper.GetTemplateAssignedTerminals(requestParameter.TemplateId);
            // Link deletes, parameter saves, terminal updates and audit rows commit together, and
            // only if Complete is reached; any exception before that rolls all of them back.
            using (TransactionScope scope = new TransactionScope())
            {
                if (requestParameter.AssignedTerminals != null && requestParameter.AssignedTerminals.Any())
                {
                    List<Terminal> requestedTerminals = new List<Terminal>();
                    foreach (int terminalId in requestParameter.AssignedTerminals)
                    {
                        Terminal terminal = TerminalDBHelper.GetTerminal(terminalId);
                        // The terminal is recorded even when it gets no response model, so its
                        // existing link is not treated as stale below.
                        requestedTerminals.Add(terminal);
                        TerminalNodesModel terminalModel = AssignTemplateToTerminal(CurrentTemplate, terminal, requestParameter);
                        if (terminalModel != null)
                        {
                            responseParameter.UpdatedTerminals.Add(terminalModel);
                        }
                    }
                    if (TemplateAssignedTerminals != null)
                    {
                        // Removes links for terminals missing from the request; for example, with
                        // links for terminals 1, 2 and 3 and a request for 2 and 4, the links for
                        // 1 and 3 are deleted and 4 was linked in the loop above. The null check
                        // skips terminals that could not be loaded.
                        TemplateAssignedTerminals.Where(p => !requestedTerminals.Any(n => n != null && n.NodeId == p.TerminalNodeId)).ToList().ForEach(p => TerminalAssignedTemplatesDBHelper.Delete(p));
                    }
                }
                else if (TemplateAssignedTerminals != null && TemplateAssignedTerminals.Any())
                {
                    // A null or empty AssignedTerminals list clears every link this template has.
                    TemplateAssignedTerminals.ForEach(p => TerminalAssignedTemplatesDBHelper.Delete(p));
                }
                scope.Complete();
            }
        }

        private TerminalNodesModel AssignTemplateToTerminal(TerminalTemplate TerminalTemplate, Terminal node, T requestParameter)
        {
            bool isTemplateChanged = false;
            TerminalNodesModel terminalModel = null;
            // A terminal not yet linked to this template first loses all its other template links,
            // so after this it holds only this template.
            if (!TemplateAssignedTerminals.Any(a => a.TerminalNodeId == node.NodeId))
            {
                List<TerminalAssignedTemplate> previousTemplates = TerminalAssignedTemplatesDBHelper.GetTerminalAssignedTemplates(node.NodeId);
                if (previousTemplates != null && previousTemplates.Any())
                {
                    previousTemplates.ForEach(p => TerminalAssignedTemplatesDBHelper.Delete(p));
                }

                TerminalAssignedTemplatesDBHelper.SaveTerminalAssignedTemplate(new TerminalAssignedTemplate()
                {
                    TerminalNodeId = node.NodeId,
                    TerminalTemplateId = TerminalTemplate.Id
                });
                // Parameters are copied only when the terminal has its own configuration profile;
                // a newly linked terminal without one gets the link and nothing else.
                if (node.ConfigurationProfile_Id != null)
                {
                    isTemplateChanged = UpdateConfigurationProfile(TerminalTemplate.ConfigurationProfile_Id, node.ConfigurationProfile_Id.Value, Convert.ToString(node.TerminalId));
                }
            }
            else if (node.ConfigurationProfile_Id != null)
            {
                // For a terminal already linked, only the parameter sync is repeated, picking up
                // template values changed since the last assignment.
                isTemplateChanged = UpdateConfigurationProfile(TerminalTemplate.ConfigurationProfile_Id, node.ConfigurationProfile_Id.Value, Convert.ToString(node.TerminalId));
            }
            // The schedule, profile version, hashes and response model are touched only when at
            // least one parameter was added or changed.
            if (isTemplateChanged)
            {
                UpdateTerminalConfigurationUpdates(node, TerminalTemplate.Id, requestParameter);
                UpdateConfigrationVersion(node.ConfigurationProfile_Id.Value, requestParameter);
                // Stays empty when the terminal has no allowed merchants or none with active
                // terminals, and is passed to the export as is.
                string merchantId = string.Empty;
                List<Merchant> merchants = MerchantDBHelper.GetTerminalAllowedMerchants(node.NodeId);
                if (merchants != null && merchants.Count > 0)
                {
                    Merchant firstMerchant = merchants.FirstOrDefault(tm => tm.IsTerminalsActive == true);
                    if (firstMerchant != null)
                    {
                        merchantId = Convert.ToString(firstMerchant.MerchantId);
                    }
                }
                // The export is produced after the parameter saves above, so it contains the
                // values just copied from the template.
                string terminalConfigurationContent = ConfigurationProfilesDBHelper.ExportConfigurationXML(node.ConfigurationProfile_Id.Value
                    , Convert.ToString(node.TerminalId), merchantId);

                if (!string.IsNullOrWhiteSpace(terminalConfigurationContent))
                {
                    // Two hashes of the same ASCII bytes are stored, one of the raw export and one
                    // of its compressed form, both on the terminal's profile.
                    string md5 = DataUtility.GetHashFromFile(Encoding.ASCII.GetBytes(terminalConfigurationContent));
                    string compressedMd5 = DataUtility.GetHashFromFile(DataUtility.Compressdata(Encoding.ASCII.GetBytes(terminalConfigurationContent)));
                    ConfigurationProfile configuration = ConfigurationProfilesDBHelper.GetConfigurationProfile(node.ConfigurationProfile_Id.Value);
                    if (configuration != null)
                    {
                        configuration.VersionMd5 = md5;
                        configuration.CompressedVersionMd5 = compressedMd5;
                        ConfigurationProfilesDBHelper.SaveConfigurationProfile(configuration);
                    }
                    // A model is built only for a non-empty export; otherwise null is returned and
                    // Execute leaves the terminal out of the response.
                    terminalModel = new TerminalNodesModel();
                    terminalModel.ConfigurationContent = terminalConfigurationContent;
                    InventoryTerminal inventoryTerminal = InventoryTerminalDBHelper.GetInventoryTerminalByNodeId(node.NodeId);
                    if (inventoryTerminal != null)
                    {
                        terminalModel.SerialNumber = inventoryTerminal.SerialNumber;
                    }
                }
            }
            return terminalModel;
        }

        /// <summary>
        /// Copies the template profile's (source) parameters into the terminal profile
        /// (destination) and returns true if any row was saved. If any of the four lookups is null,
        /// it returns false without changing anything.
        /// </summary>
        private bool UpdateConfigurationProfile(int srcConfigurationProfileId, int dstConfigurationProfileId, string terminalId)
        {
            bool isParameterChanged = false;
            var srcConfigParameters = ConfigurationProfileParamtersDBHelper.GetAllConfigurationProfileParamters(srcConfigurationProfileId);
            var srcParamters = ParametersDBHelper.GetAllParameters(srcConfigurationProfileId);
            var dstConfigParameters = ConfigurationProfileParamtersDBHelper.GetAllConfigurationProfileParamters(dstConfigurationProfileId);
            var dstParameters = ParametersDBHelper.GetAllParameters(dstConfigurationProfileId);
            if (srcConfigParameters == null || srcParamters == null || dstConfigParameters == null || dstParameters == null)
            {
                return isParameterChanged;
            }
            // Keeps source values whose parameter is not of Table type and not terminal-specific;
            // a null IsTerminalSpecific counts as not specific.
            var srcNonTerminalSpecificParameters = srcConfigParameters.Where(p => srcParamters.Any(x => p.ParameterId == x.RefrenceId
                                                    && x.Type != ConfigParameterTypeEnum.Table.ToString()
                                                    && (!x.IsTerminalSpecific.HasValue || !x.IsTerminalSpecific.Value))).ToList();
            foreach (ConfigurationProfileParamter item in srcNonTerminalSpecificParameters)
            {
                ConfigurationProfileParamter dstParameter = dstConfigParameters.FirstOrDefault(c => c.ParameterId == item.ParameterId);
                var thisSrcParameter = srcParamters.FirstOrDefault(p => p.RefrenceId == item.ParameterId);
                if (dstParameter != null)
                {
                    // For multi-valued parameters each value is its own row: a source value is
                    // added only if the destination has no row with the same parameter and the
                    // same value, ignoring case. Existing destination values are never overwritten
                    // or removed.
                    if (thisSrcParameter.IsMulti != null && thisSrcParameter.IsMulti.Value)
                    {
                        // For example, a source value "A" is not added when the destination
                        // already holds "a" for that parameter.
                        if (dstConfigParameters.FirstOrDefault(c => c.ParameterId == item.ParameterId &&
                            c.ParamterValue.Equals(item.ParamterValue, StringComparison.InvariantCultureIgnoreCase)) == null)
                        {
                            ConfigurationProfileParamter configParameter = new ConfigurationProfileParamter()
                            {
                                ParameterId = item.ParameterId,
                                ParamterValue = item.ParamterValue,
                                ConfigurationProfileId = dstConfigurationProfileId,
                                ColoumnId = item.ColoumnId,
                                RowId = item.RowId

                            };
                            ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(configParameter);
                            isParameterChanged = true;
                            AddedParamsChangeAction(configParameter, thisSrcParameter.Label, terminalId);
                        }
                    }
                    else
                    {
                        ConfigurationProfileParamter dstConfigParamter = dstConfigParameters.FirstOrDefault(c => c.ParameterId == item.ParameterId);
                        if (dstConfigParamter == null)
                        {
                            ConfigurationProfileParamter configParameter = new ConfigurationProfileParamter()
                            {
                                ParameterId = item.ParameterId,
                                ParamterValue = item.ParamterValue,
                                ConfigurationProfileId = dstConfigurationProfileId
                            };
                            ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(configParameter);
                            isParameterChanged = true;
                            AddedParamsChangeAction(configParameter, thisSrcParameter.Label, terminalId);
                        }
                        else if (!dstConfigParamter.ParamterValue.Equals(item.ParamterValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            string oldValue = dstConfigParamter.ParamterValue;
                            dstConfigParamter.ParamterValue = item.ParamterValue;
                            ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(dstConfigParamter);
                            isParameterChanged = true;
                            ChangedParamsChangeAction(dstConfigParamter, oldValue, thisSrcParameter.Label, terminalId);
                        }
                    }
                }
                else
                {
                    // A parameter absent from the destination profile is added with the source
                    // value and audited as an addition.
                    ConfigurationProfileParamter configParameter = new ConfigurationProfileParamter()
                    {
                        ParameterId = item.ParameterId,
                        ParamterValue = item.ParamterValue,
                        ConfigurationProfileId = dstConfigurationProfileId
                    };
                    ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(configParameter);
                    isParameterChanged = true;
                    AddedParamsChangeAction(configParameter, thisSrcParameter.Label, terminalId);
                }
            }

            return isParameterChanged;
        }

        /// <summary>
        /// Records the update schedule and the assigned template on the terminal. IsUpdated is
        /// reset to false each time, marking the terminal as having a pending configuration update.
        /// </summary>
        private void UpdateTerminalConfigurationUpdates(Terminal terminal, int templateId, T requestParameter)
        {
            if (terminal != null)
            {
                // Update-now clears any scheduled window; otherwise only the fields the request
                // supplies replace the stored ones, and the rest keep their previous values.
                if (requestParameter.IsUpdateNow)
                {
                    terminal.IsUpdateNow = true;
                    terminal.UpdateStartDate = null;
                    terminal.UpdateTimeFrom = null;
                    terminal.UpdateTimeTo = null;
                }
                else
                {
                    terminal.IsUpdateNow = false;
                    if (requestParameter.UpdateStartDate != null)
                    {
                        terminal.UpdateStartDate = requestParameter.UpdateStartDate;
                    }
                    if (requestParameter.TimeFrom != null)
                    {
                        // Only the time of day is kept, so the date parts of TimeFrom and TimeTo
                        // are dropped.
                        terminal.UpdateTimeFrom = requestParameter.TimeFrom.Value.TimeOfDay;
                    }
                    if (requestParameter.TimeTo != null)
                    {
                        terminal.UpdateTimeTo = requestParameter.TimeTo.Value.TimeOfDay;
                    }
                }
                terminal.IsUpdated = false;
                terminal.TerminalTemplateId = templateId;
                TerminalDBHelper.SaveTerminal(terminal);
            }
        }

        /// <summary>
        /// Marks the profile as changed with a new GUID version and the current time, then attaches
        /// every collected audit entry to one audit record.
        /// </summary>
        private void UpdateConfigrationVersion(int configId, T requestParameter)
        {
            ConfigurationProfile configuration = ConfigurationProfilesDBHelper.GetConfigurationProfile(configId);
            configuration.LastModifiedDate = DateTime.Now;
            // A random GUID, not a counter, so versions show that the profile changed but cannot
            // be ordered.
            configuration.ConfigurationVersion = Guid.NewGuid().ToString();
            ConfigurationProfilesDBHelper.SaveConfigurationProfile(configuration);
            int actionId = CreateNewAuditAction(requestParameter.SessionIdentifier, requestParameter.IPAddress, requestParameter.UserId, requestParameter.UserName);
            if (ChangedConfParams != null && ChangedConfParams.Any())
            {
                foreach (AuditConfigurationChangeAction actionChange in ChangedConfParams)
                {
                    actionChange.AuditId = actionId;
                    AuditConfigurationChangeActionDBHelper.SaveAuditConfigurationChangeAction(actionChange);
                }
            }
        }

        /// <summary>
        /// Returns the AuditId of an existing audit for this session if one is found; otherwise it
        /// saves a new audit with empty Data and returns the value SaveAudit gives back.
        /// </summary>
        private int CreateNewAuditAction(string sessionIdentifier, string iPAddress, int UserId, string userName)
        {
            var auditAction = AuditsDBHelper.GetAuditActionsBySessionIdSelectOne(sessionIdentifier, 0, 0);
            if (auditAction != null)
            {
                return auditAction.AuditId;
            }
            else
            {
                 return AuditsDBHelper.SaveAudit(new Audit()
                {
                    SessionId = sessionIdentifier,
                    IpAddress = iPAddress,
                    UserName = userName,
                    Data = string.Empty,
                    UserId = UserId
                });
            }
        }

        /// <summary>
        /// Queues an addition entry with an empty old value; it is saved only later, when
        /// UpdateConfigrationVersion runs.
        /// </summary>
        private void AddedParamsChangeAction(ConfigurationProfileParamter confParam, string paramLabel, string terminalId)
        {
            ChangedConfParams.Add(new AuditConfigurationChangeAction()
            {
                ActionDate = DateTime.Now,
                ConfigurationProfileId = confParam.ConfigurationProfileId,
                ParameterId = confParam.ParameterId,
                ActionName = TerminalConstants.ParameterAdd,
                OldValue = string.Empty,
                NewValue = confParam.ParamterValue,
                ActionValue = FormatActionValue(string.Empty, confParam.ParamterValue, paramLabel, terminalId)
            });
        }

        /// <summary>
        /// Queues a change entry keeping the value that was overwritten, saved later with the
        /// others by UpdateConfigrationVersion.
        /// </summary>
        private void ChangedParamsChangeAction(ConfigurationProfileParamter confParam, string oldValue, string paramLabel, string terminalId)
        {
            ChangedConfParams.Add(new AuditConfigurationChangeAction()
            {
                ActionDate = DateTime.Now,
                ConfigurationProfileId = confParam.ConfigurationProfileId,
                ParameterId = confParam.ParameterId,
                ActionName = TerminalConstants.ParameterChange,
                OldValue = oldValue,
                NewValue = confParam.ParamterValue,
                ActionValue = FormatActionValue(oldValue, confParam.ParamterValue, paramLabel, terminalId)
            });
        }

        /// <summary>
        /// Builds the audit text: if only one value is non-blank, the one-value format is used with
        /// the label and that value; if both are present, the two-value format is used with the
        /// label, the old value and the new value.
        /// </summary>
        private string FormatActionValue(string oldValue, string newValue, string parameterLabel, string name)
        {
            string actionValue = string.Empty;
            // When both values are blank, actionValue stays empty and the result is only the
            // OnTerminal text followed by the terminal id.
            if (string.IsNullOrWhiteSpace(oldValue) || string.IsNullOrWhiteSpace(newValue))
            {
                if (!string.IsNullOrWhiteSpace(oldValue))
                {
                    actionValue = string.Format(TerminalConstants.ActionOneValueFormat, parameterLabel, oldValue);
                }
                else if (!string.IsNullOrWhiteSpace(newValue))
                {
                    actionValue = string.Format(TerminalConstants.ActionOneValueFormat, parameterLabel, newValue);
                }
            }
            else
            {
                actionValue = string.Format(TerminalConstants.ActionTwoValueFormat, parameterLabel, oldValue, newValue);
            }
            // The terminal id is appended in every case, so each audit line names the terminal it
            // applies to.
            actionValue = actionValue + TerminalConstants.OnTerminal + name;
            return actionValue;
        }

        #endregion
    }
}
