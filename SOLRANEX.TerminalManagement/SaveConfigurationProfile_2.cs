/*
 * Saves the parameter values of one configuration profile, sent as a JSON form, for a terminal
 * when the form's terminal id is positive and for a template otherwise. ValidateRequest checks the
 * form and the session fields first. Execute then, inside one transaction scope, reconciles table
 * cells, deleted files and plain and multi-value parameters against the stored rows, and records
 * each addition, change and deletion in three audit lists held on the instance. When anything
 * changed, UpdateConfigrationVersion stamps a new version and writes those lists under one audit
 * id, so the change helpers must run before it. After the commit, a changed terminal gets its
 * configuration exported as XML, hashed and returned.
 */
using System;
using System.Collections.Generic;
using Common.Message.TerminalMessages;
using Newtonsoft.Json;
using System.Linq;
using System.Text;
using Framework.Core;
using Common.Exceptions;
using Common.Constants;
using SOLRANEX.Utilities;
using SOLRANEX.DBHelper;
using Common.DbPropertyLayer;
using System.Transactions;

namespace SOLRANEX.TerminalManagement
{
    /// <summary>
    /// T and R are constrained to the save request and response types; both need parameterless
    /// constructors.
    /// </summary>
    public class SaveConfigurationProfile<T, R> : TransformOperationBase<T, R>
    where T : SaveConfigurationProfileReq, new()
    where R : SaveConfigurationProfileRes, new()
    {
        /// <summary>
        /// Set in Execute from the form's terminal id and read by FormatActionValue to choose
        /// between the terminal and the template wording.
        /// </summary>
        bool isTerminal = false;
        /// <summary>
        /// Holds the terminal's TerminalId or the template name, and stays empty when neither is
        /// found; it is used in the audit text and in the XML export.
        /// </summary>
        string workingItemName = string.Empty;
        /// <summary>
        /// The three audit lists are recreated at the start of each Execute. Only the *ChangeAction
        /// helpers fill them, and UpdateConfigrationVersion reads them.
        /// </summary>
        List<AuditConfigurationChangeAction> AddedConfParams { get; set; }
        List<AuditConfigurationChangeAction> ChangedConfParams { get; set; }
        List<AuditConfigurationChangeAction> DeletedConfParams { get; set; }
        /// <summary>
        /// Parameter definitions of the profile. They are looked up by RefrenceId to get the type,
        /// IsMulti and the label.
        /// </summary>
        List<Parameter> paramters { get; set; }

        /// <summary>
        /// Throws InvalidRequest when the form is blank, when the session, IP or user name is
        /// blank, or when the user id is not positive; these fields are needed later for the audit
        /// record.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.FormData))
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

            if (string.IsNullOrWhiteSpace(requestParameter.SessionIdentifier)
    || string.IsNullOrWhiteSpace(requestParameter.IPAddress)
    || string.IsNullOrWhiteSpace(requestParameter.UserName)
                || requestParameter.UserId <= 0)
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            AddedConfParams = new List<AuditConfigurationChangeAction>();
            ChangedConfParams = new List<AuditConfigurationChangeAction>();
            DeletedConfParams = new List<AuditConfigurationChangeAction>();

            // The form must contain the profile id, the terminal id and the file list keys, plus
            // any number of "TC_" and "p_" keys.
            var FilledFormData = JsonConvert.DeserializeObject<Dictionary<string, object>>(requestParameter.FormData);
            bool isAnyChange = false;
            // int.Parse throws when a key is missing or its value is not an integer, so a
            // malformed form fails before any write.
            int ConfigId = int.Parse(FilledFormData[TerminalConstants.ConfigurationProfileId].ToString());//ID Comes from request form data
            int terminalNodeId = int.Parse(FilledFormData[TerminalConstants.TerminalId].ToString());//ID Comes from request form data
            Terminal _terminal = null;

            // A positive id selects terminal mode. A zero or negative id looks up the template
            // that owns the profile.
            if (terminalNodeId > 0)
            {
                isTerminal = true;
                _terminal = TerminalDBHelper.GetTerminal(terminalNodeId);
                if (_terminal != null)
                    this.workingItemName = Convert.ToString(_terminal.TerminalId);
            }

            else
            {
                TerminalTemplate _template = TerminalTemplateDBHelper.GetTerminalTemplateByCFP(ConfigId);
                if (_template != null)
                    this.workingItemName = _template.TemplateName;
            }

            // The file list is itself a JSON array of strings nested in the form; its entries are
            // compared with the stored values of file parameters.
            var FilledTerminalFileIds = (List<string>)JsonConvert.DeserializeObject<List<string>>(FilledFormData[TerminalConstants.TerminalFileList].ToString());
            // Stored rows are loaded once as a snapshot. Rows deleted or added later in this
            // method are not removed from or added to this list.
            List<ConfigurationProfileParamter> dbParamters = ConfigurationProfileParamtersDBHelper.GetAllConfigurationProfileParamters(ConfigId);
            paramters = ParametersDBHelper.GetAllParameters(ConfigId).Distinct().ToList();

            // The writes below are committed only when Complete is reached; an exception before it
            // leaves the scope uncompleted and the transaction rolls back on dispose.
            using (var transactionScope = new TransactionScope())
            {
                // A table cell key has the form TC_{parameterId}_{rowId}_{columnId}; for example
                // "TC_12_3_1" gives parameter 12, row 3, column 1.
                foreach (var item in FilledFormData.Keys.Where(f => f.StartsWith("TC_")))//Save Table Data
                {
                    List<string> tableParam = item.Replace("TC_", string.Empty).Split('_').ToList();
                    int paramterID = int.Parse(tableParam[0]);
                    int rowID = int.Parse(tableParam[1]);
                    int coloumnID = int.Parse(tableParam[2]);
                    var correctItems = dbParamters.Where(x => x.ParameterId == paramterID && x.RowId == rowID && x.ColoumnId == coloumnID).ToList();

                    // When several stored rows share the same cell, every row after the first is
                    // deleted so that only one remains. These deletions are not audited.
                    if (correctItems.Count() > 1)
                    {
                        foreach (var incorrectItem in correctItems.Skip(1))
                        {
                            ConfigurationProfileParamtersDBHelper.DeleteConfigurationProfileParamter(incorrectItem);
                        }
                    }

                    ConfigurationProfileParamter dbTableParam = dbParamters.FirstOrDefault(x => x.ParameterId == paramterID && x.RowId == rowID && x.ColoumnId == coloumnID);
                    if (dbTableParam != null)
                    {
                        // An empty submitted value leaves the stored cell as it is. Only a
                        // non-empty value that differs is saved and audited together with its old
                        // value.
                        if (!string.IsNullOrEmpty(FilledFormData[item].ToString()) && dbTableParam.ParamterValue != FilledFormData[item].ToString())
                        {
                            var oldValue = dbTableParam.ParamterValue;
                            dbTableParam.ParamterValue = FilledFormData[item].ToString();
                            ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(dbTableParam);
                            isAnyChange = true;
                            ChangedParamsChangeAction(dbTableParam, oldValue);
                        }
                    }
                    else if (!string.IsNullOrEmpty(FilledFormData[item].ToString()))
                    {
                        var newItem = new ConfigurationProfileParamter()
                        {
                            RowId = rowID,
                            ColoumnId = coloumnID,
                            ParameterId = paramterID,
                            ParamterValue = FilledFormData[item].ToString(),
                            ConfigurationProfileId = ConfigId
                        };
                        ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(newItem);
                        isAnyChange = true;
                        AddedParamsChangeAction(newItem);
                    }
                }

                // File parameters are the stored rows whose parameter definition has the File
                // type.
                var onlyFileParameters = dbParamters.Where(x => paramters.Any(p => x.ParameterId == p.RefrenceId && p.Type == TerminalConstants.File)).ToList();//Delete Files

                foreach (var currentF in onlyFileParameters)
                {
                    // A stored file id that no longer appears in the submitted list means the user
                    // removed that file.
                    var currentFile = FilledTerminalFileIds.FirstOrDefault(x => x == currentF.ParamterValue);
                    if (currentFile == null)
                    {
                        int terminalFileid = 0;
                        TerminalFile terminalFile = null;
                        // When the stored value is not an integer, terminalFile stays null. The
                        // row is still deleted, but DeletedFileChangeAction records nothing for
                        // it.
                        if (int.TryParse(currentF.ParamterValue, out terminalFileid))
                        {
                            terminalFile = TerminalFilesDBHelper.GetTerminalFile(terminalFileid);
                        }
                        ConfigurationProfileParamtersDBHelper.DeleteConfigurationProfileParamter(currentF);
                        isAnyChange = true;
                        DeletedFileChangeAction(currentF, terminalFile);

                    }
                }

                foreach (var item in FilledFormData.Keys.Where(f => f.StartsWith("p_")))//Save Parameters
                {
                    // The parameter id is the last underscore-separated segment of the key; for
                    // example "p_45" gives 45.
                    int paramID = int.Parse(item.Split('_').Last()); object value = FilledFormData[item];
                    Parameter currentParam = paramters.FirstOrDefault(p => p.RefrenceId == paramID);
                    if (currentParam != null)
                    {
                        // The multi-value path runs only when IsMulti is set and true. Every other
                        // case, including an id with no definition, falls through to the
                        // single-value path.
                        if (currentParam.IsMulti.HasValue)
                        {
                            if (currentParam.IsMulti.Value)
                            {
                                string[] filledParamterValueStrings = null;
                                // A JSON array becomes a string array; any other value is treated
                                // as a single-element list.
                                if (value is Newtonsoft.Json.Linq.JArray)
                                {
                                    filledParamterValueStrings = JsonConvert.DeserializeObject<string[]>(value.ToString());
                                }
                                else { filledParamterValueStrings = new string[] { value.ToString() }; }

                                List<ConfigurationProfileParamter> associatedParameters = dbParamters.Where(p => p.ParameterId == paramID).ToList();
                                // Stored values missing from the submitted set are deleted, using
                                // an exact, case-sensitive comparison. For example, stored {A,B}
                                // with submitted [B,C] deletes A.
                                foreach (var associatedParameter in associatedParameters)
                                {
                                    if (!filledParamterValueStrings.Contains(associatedParameter.ParamterValue))
                                    {
                                        ConfigurationProfileParamtersDBHelper.
                                            DeleteConfigurationProfileParamter(associatedParameter);
                                        isAnyChange = true;
                                        DeletedParamChangeAction(associatedParameter);
                                    }
                                }

                                // Submitted values that have no stored row are added; in the
                                // example above C is added and B is left untouched.
                                foreach (var item3 in filledParamterValueStrings)
                                {
                                    if (associatedParameters.Where(p => p.ParamterValue == item3.ToString()).Count() == 0)
                                    {
                                        var newParam = new ConfigurationProfileParamter()
                                        {
                                            ConfigurationProfileId = ConfigId,
                                            ParameterId = paramID,
                                            ParamterValue = item3.ToString()
                                        };
                                        ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(newParam);
                                        isAnyChange = true;
                                        AddedParamsChangeAction(newParam);
                                    }
                                }
                                // Skips the single-value handling below for this key.
                                continue;
                            }
                        }
                    }

                    // Single-value path: when any stored row of this parameter already equals the
                    // value, ignoring case under the current culture, nothing is written.
                    var ParamterValueString = value.ToString();
                    if (dbParamters.FirstOrDefault(p => p.ParameterId == paramID && p.ParamterValue.Equals(ParamterValueString, StringComparison.CurrentCultureIgnoreCase)) == null)
                    {
                        // Ordered by Id, so the row with the lowest Id is kept and the later
                        // duplicates are deleted without an audit entry.
                        var dup = dbParamters.Where(p => p.ParameterId == paramID).OrderBy(p => p.Id);

                        if (dup.Count() > 1)
                        {
                            foreach (var item2 in dup.Skip(1))
                            {
                                ConfigurationProfileParamtersDBHelper.
                                       DeleteConfigurationProfileParamter(item2);
                            }
                        }

                        var paramToChange = dbParamters.FirstOrDefault(p => p.ParameterId == paramID);

                        // When there is no stored row, the value is inserted as a new row and
                        // audited as an addition.
                        if (paramToChange == null)
                        {
                            var newSingleParam = new ConfigurationProfileParamter()
                            {
                                ConfigurationProfileId = ConfigId,
                                ParameterId = paramID,
                                ParamterValue = ParamterValueString
                            };
                            ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(newSingleParam);
                            isAnyChange = true;
                            AddedParamsChangeAction(newSingleParam);
                            continue;
                        }

                        // The old value is kept so that the change audit shows both the old and
                        // the new value.
                        var oldValue = paramToChange.ParamterValue;
                        paramToChange.ParamterValue = ParamterValueString;

                        ConfigurationProfileParamtersDBHelper.
                               SaveConfigurationProfileParamter(paramToChange);

                        isAnyChange = true;
                        ChangedParamsChangeAction(paramToChange, oldValue);
                    }

                }

                // The update schedule is saved for a found terminal whether or not any parameter
                // changed.
                if (isTerminal && _terminal != null)//Save UpdateTimes
                {
                    // Update-now clears the whole schedule. Otherwise only the supplied fields are
                    // overwritten, and TimeFrom and TimeTo keep only their time of day.
                    if (requestParameter.IsUpdateNow)
                    {
                        _terminal.IsUpdateNow = true;
                        _terminal.UpdateStartDate = null;
                        _terminal.UpdateTimeFrom = null;
                        _terminal.UpdateTimeTo = null;
                    }
                    else
                    {
                        _terminal.IsUpdateNow = false;
                        if (requestParameter.UpdateStartDate.HasValue)
                            _terminal.UpdateStartDate = requestParameter.UpdateStartDate;
                        if (requestParameter.TimeFrom.HasValue)
                            _terminal.UpdateTimeFrom = requestParameter.TimeFrom.Value.TimeOfDay;
                        if (requestParameter.TimeTo.HasValue)
                            _terminal.UpdateTimeTo = requestParameter.TimeTo.Value.TimeOfDay;
                    }
                    TerminalDBHelper.SaveTerminal(_terminal);
                }


                // The version stamp, the audit records and the terminal reset happen only when at
                // least one row was added, changed or deleted.
                if (isAnyChange)
                {
                    this.UpdateConfigrationVersion(ConfigId, requestParameter);

                    if (isTerminal)
                    {
                        this.UpdateTerminalConfigurationUpdates(terminalNodeId);
                    }
                }

                // Complete must be reached before the using block ends; without it every write
                // above is rolled back.
                transactionScope.Complete();

            }

            // This export runs after the commit, outside the transaction, and only for a terminal
            // whose parameters changed.
            if (isTerminal && isAnyChange)
            {
                string merchantId = string.Empty;
                var _allowedMerchants = MerchantDBHelper.GetTerminalAllowedMerchants(terminalNodeId);
                if (_allowedMerchants != null && _allowedMerchants.Count > 0)
                {
                    // The first allowed merchant that has IsTerminalsActive supplies the merchant
                    // id. Otherwise the id stays empty.
                    var MerchantIsActive = _allowedMerchants.FirstOrDefault(tm => tm.IsTerminalsActive);
                    if (MerchantIsActive != null)
                        merchantId = Convert.ToString(MerchantIsActive.MerchantId);
                }

                var xmlContext = ConfigurationProfilesDBHelper.ExportConfigurationXML(ConfigId, this.workingItemName, merchantId);

                if (!string.IsNullOrWhiteSpace(xmlContext))
                {
                    // Two hashes are stored: one of the XML's ASCII bytes and one of those bytes
                    // after compression. Encoding.ASCII turns non-ASCII characters into '?' before
                    // hashing.
                    string Md5Hash = DataUtility.GetHashFromFile(Encoding.ASCII.GetBytes(xmlContext));
                    string CompressedVersionMd5 = DataUtility.GetHashFromFile(DataUtility.Compressdata(Encoding.ASCII.GetBytes(xmlContext)));

                    var configurationProfile = ConfigurationProfilesDBHelper.GetConfigurationProfile(ConfigId);
                    if (configurationProfile != null)
                    {
                        configurationProfile.VersionMd5 = Md5Hash;

                        configurationProfile.CompressedVersionMd5 = CompressedVersionMd5;

                        ConfigurationProfilesDBHelper.SaveConfigurationProfile(configurationProfile);
                    }
                    // The XML is returned even when the profile record is not found. The serial
                    // number is set only when an inventory terminal exists for the node.
                    responseParameter.ConfigurationContent = xmlContext;
                    var _inventoryId = InventoryTerminalDBHelper.GetInventoryTerminalByNodeId(terminalNodeId);
                    if (_inventoryId != null)
                    {
                        responseParameter.SerialNumber = _inventoryId.SerialNumber;

                    }

                }

            }

        }

        /// <summary>
        /// Records a file deletion only when the file record was found, using the file name as the
        /// old value.
        /// </summary>
        private void DeletedFileChangeAction(ConfigurationProfileParamter confParam, TerminalFile deletedFile)
        {
            if (deletedFile != null)
            {
                this.DeletedConfParams.Add(new AuditConfigurationChangeAction()
                {
                    ActionDate = DateTime.Now,
                    ConfigurationProfileId = confParam.ConfigurationProfileId,
                    ParameterId = confParam.ParameterId,
                    ActionName = TerminalConstants.FileDelete,
                    ActionValue = string.Empty,
                    OldValue = deletedFile.FileName,
                    NewValue = string.Empty
                });
            }
        }

        /// <summary>
        /// Queues an addition audit whose new value is the saved value. AuditId and ActionValue are
        /// filled in later by UpdateConfigrationVersion.
        /// </summary>
        private void AddedParamsChangeAction(ConfigurationProfileParamter confParam)
        {
            this.AddedConfParams.Add(new AuditConfigurationChangeAction()
            {
                ActionDate = DateTime.Now,
                ConfigurationProfileId = confParam.ConfigurationProfileId,
                ParameterId = confParam.ParameterId,
                ActionName = TerminalConstants.ParameterAdd,
                ActionValue = string.Empty,
                OldValue = string.Empty,
                NewValue = confParam.ParamterValue
            });
        }

        /// <summary>
        /// Queues a change audit carrying both the previous value and the newly saved value.
        /// </summary>
        private void ChangedParamsChangeAction(ConfigurationProfileParamter confParam, string oldValue)
        {
            this.ChangedConfParams.Add(new AuditConfigurationChangeAction()
            {
                ActionDate = DateTime.Now,
                ConfigurationProfileId = confParam.ConfigurationProfileId,
                ParameterId = confParam.ParameterId,
                ActionName = TerminalConstants.ParameterChange,
                ActionValue = string.Empty,
                OldValue = oldValue,
                NewValue = confParam.ParamterValue
            });
        }

        /// <summary>
        /// Queues a deletion audit whose old value is the removed row's value.
        /// </summary>
        private void DeletedParamChangeAction(ConfigurationProfileParamter confParam)
        {
            this.DeletedConfParams.Add(new AuditConfigurationChangeAction()
            {
                ActionDate = DateTime.Now,
                ConfigurationProfileId = confParam.ConfigurationProfileId,
                ParameterId = confParam.ParameterId,
                ActionName = TerminalConstants.ParameterDelete,
                ActionValue = string.Empty,
                OldValue = confParam.ParamterValue,
                NewValue = string.Empty
            });
        }

        /// <summary>
        /// Sets the modified date, then a new GUID string as ConfigurationVersion, so every save
        /// with changes produces a distinct version. After that it writes the queued audits in the
        /// order additions, changes, deletions.
        /// </summary>
        private void UpdateConfigrationVersion(int configId, T requestParameter)
        {
            var CurrentConfig = ConfigurationProfilesDBHelper.GetConfigurationProfile(configId);
            CurrentConfig.LastModifiedDate = DateTime.Now;
            CurrentConfig.ConfigurationVersion = Guid.NewGuid().ToString();
            ConfigurationProfilesDBHelper.SaveConfigurationProfile(CurrentConfig);

            // One parent audit id is shared by every entry written in this call.
            var parentAuditId =
                this.CreateNewAuditAction(requestParameter.SessionIdentifier, requestParameter.IPAddress,
                    requestParameter.UserId,
                    requestParameter.UserName);
            // labelString is declared once for all three loops, so an entry whose parameter has no
            // definition keeps the label of the previous entry, or stays empty for the first one.
            Parameter currentParameter = null;
            string labelString = string.Empty;
            if (this.AddedConfParams != null && AddedConfParams.Any())
            {
                foreach (var item in AddedConfParams)
                {
                    currentParameter = paramters.FirstOrDefault(p => p.RefrenceId == item.ParameterId);
                    if (currentParameter != null)
                    {
                        labelString = currentParameter.Label;
                    }

                    item.AuditId = parentAuditId;
                    // The readable action text is built only here, once the label and the working
                    // item name are known.
                    item.ActionValue = this.FormatActionValue(item.OldValue, item.NewValue, labelString, this.workingItemName, isTerminal);

                    AuditConfigurationChangeActionDBHelper.SaveAuditConfigurationChangeAction(item);
                }
            }

            if (this.ChangedConfParams != null && ChangedConfParams.Any())
            {
                foreach (var item in ChangedConfParams)
                {
                    currentParameter = paramters.FirstOrDefault(p => p.RefrenceId == item.ParameterId);
                    if (currentParameter != null)
                    {
                        labelString = currentParameter.Label;
                    }
                    item.AuditId = parentAuditId;
                    item.ActionValue = this.FormatActionValue(item.OldValue, item.NewValue, labelString, this.workingItemName, isTerminal);

                    AuditConfigurationChangeActionDBHelper.SaveAuditConfigurationChangeAction(item);
                }
            }

            if (this.DeletedConfParams != null && DeletedConfParams.Any())
            {
                foreach (var item in DeletedConfParams)
                {
                    currentParameter = paramters.FirstOrDefault(p => p.RefrenceId == item.ParameterId);
                    if (currentParameter != null)
                    {
                        labelString = currentParameter.Label;
                    }
                    item.AuditId = parentAuditId;
                    item.ActionValue = this.FormatActionValue(item.OldValue, item.NewValue, labelString, this.workingItemName, isTerminal);

                    AuditConfigurationChangeActionDBHelper.SaveAuditConfigurationChangeAction(item);
                }
            }
        }

        /// <summary>
        /// Reloads the terminal and clears IsUpdated only when it is set. Because this runs after
        /// the schedule save in Execute, the reloaded record already includes that save.
        /// </summary>
        private void UpdateTerminalConfigurationUpdates(int terminalNodeId)
        {
            var terminal = TerminalDBHelper.GetTerminal(terminalNodeId);
            if (terminal != null)
            {
                if (terminal.IsUpdated)
                {
                    terminal.IsUpdated = false;
                    TerminalDBHelper.SaveTerminal(terminal);
                }
            }
        }

        /// <summary>
        /// Reuses an existing audit for the session when one is found, otherwise saves a new audit
        /// with the session, IP and user. Either way it returns the audit id.
        /// </summary>
        private int CreateNewAuditAction(string sessionIdentifier, string iPAddress, int UserId, string userName)
        {
            var existingAudit = AuditsDBHelper.GetAuditActionsBySessionIdSelectOne(sessionIdentifier, 0,0);
            if (existingAudit != null)
                return existingAudit.AuditId;

            return AuditsDBHelper.SaveAudit(new Audit
            {
                SessionId = sessionIdentifier,
                IpAddress = iPAddress,
                UserName = userName,
                Data = string.Empty,
                UserId = UserId
            });
        }

        /// <summary>
        /// Builds the audit text from the label and the values, then appends the terminal or
        /// template suffix and the item name.
        /// </summary>
        private string FormatActionValue(string oldValue, string newValue, string parameterLabel, string name, bool isTerminal)
        {
            var result = string.Empty;
            // When exactly one value is non-blank, the one-value format is used; for example an
            // addition with old "" and new "5" gives the label and "5". When both values are
            // blank, only the suffix remains.
            if (string.IsNullOrWhiteSpace(oldValue) || string.IsNullOrWhiteSpace(newValue))
            {
                if (!string.IsNullOrWhiteSpace(oldValue))
                {
                    result = string.Format(TerminalConstants.ActionOneValueFormat, parameterLabel, oldValue);
                }
                else if (!string.IsNullOrWhiteSpace(newValue))
                {
                    result = string.Format(TerminalConstants.ActionOneValueFormat, parameterLabel, newValue);
                }
            }
            else
            {
                // Both values present, as in a change, so the two-value format shows the old and
                // the new value.
                result = string.Format(TerminalConstants.ActionTwoValueFormat, parameterLabel, oldValue, newValue);
            }
            if (isTerminal)
            {
                result = result + TerminalConstants.OnTerminal + name;
            }
            else
            {
                result = result + TerminalConstants.OnTemplate + name;
            }
            return result;
        }

    }
}
