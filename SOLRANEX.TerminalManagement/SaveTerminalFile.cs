/*
 * Saves a batch of files attached to a configuration profile, for either a terminal or a template,
 * and records what changed. Execute first resolves a display name for the target. Inside one
 * transaction it then updates stored files whose content or category differ, and inserts new files
 * along with a profile parameter that points to each new file id. Each change is queued in
 * ChangedConfParams; when anything changed, the profile gets a fresh version and the queued
 * actions are written under one audit id. For terminals, a configuration XML is then exported, its
 * hashes are stored on the profile, and it is returned with the terminal's serial number.
 */
using System;
using Common.Constants;
using Framework.Core;
using Common.Message.TerminalMessages;
using System.Collections.Generic;
using Common.Exceptions;
using SOLRANEX.DBHelper;
using System.Linq;
using Common.DbPropertyLayer;
using System.Transactions;
using SOLRANEX.Utilities;
using System.Text;

namespace SOLRANEX.TerminalManagement
{
    public class SaveTerminalFile : SaveTerminalFile <SaveTerminalFileReq, SaveTerminalFileRes> { }
    public class SaveTerminalFile<T, R> : TransformOperationBase<T, R>
                                          where T : SaveTerminalFileReq, new()
                                          where R : SaveTerminalFileRes, new()
    {
        #region --Properties--
        /// <summary>
        /// Display name of the target used in audit text and in the XML export: the terminal's
        /// TerminalId or the template's name, left empty if the lookup finds nothing.
        /// </summary>
        string workingItemName = string.Empty;
        /// <summary>
        /// Audit entries collected while files are processed; they receive their audit id and
        /// formatted text only in UpdateConfigrationVersion.
        /// </summary>
        private List<AuditConfigurationChangeAction> ChangedConfParams { get; set; }
        /// <summary>
        /// True when the request targets a terminal; it selects the audit suffix, clears the
        /// terminal's update flag and enables the export after the transaction.
        /// </summary>
        private Boolean isTerminal;
        #endregion

        #region --Methods--

        protected override void ValidateRequest(T requestParameter)
        {
            // At least one file and a positive profile id are required, otherwise the request is
            // rejected as invalid.
            if (requestParameter.Files == null || requestParameter.Files.Count == 0 || requestParameter.ConfigurationProfileId <= 0)
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

            // Session, IP address, user name and user id are needed later to find or create the
            // audit record.
            if (string.IsNullOrWhiteSpace(requestParameter.SessionIdentifier)
                    || string.IsNullOrWhiteSpace(requestParameter.IPAddress)
                    || string.IsNullOrWhiteSpace(requestParameter.UserName)
                    || requestParameter.UserId <= 0)
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A new list per call, so entries queued by an earlier execution on this instance are
            // not written again.
            ChangedConfParams = new List<AuditConfigurationChangeAction>();
            int profileId = requestParameter.ConfigurationProfileId;
            // A NodeId above zero means the files belong to a terminal; zero or less means a
            // template, looked up by TemplateId.
            int NodeId = (int)requestParameter.NodeId;
            //Check if it is for terminal config
            if (NodeId > 0)
            {
                isTerminal = true;
                //Fetch terminal
                Terminal terminal = TerminalDBHelper.GetTerminal(NodeId);
                if (terminal != null)
                    workingItemName = Convert.ToString(terminal.TerminalId);
            }
            //For Template
            else
            {
                var template = TerminalTemplateDBHelper.GetTerminalTemplate(requestParameter.TemplateId);
                if (template != null)
                    workingItemName = template.TemplateName;
            }

            // The file-type parameter definition supplies the parameter id for new profile
            // parameters and audit entries, and the label used in audit text.
            Parameter pm = ParametersDBHelper.GetAllParameters().FirstOrDefault(p => p.Type == TerminalConstants.File);

            bool isFileUpdated = false;
            // Everything in this scope commits together; an exception, such as the duplicate-name
            // error below, rolls back files already saved earlier in the loop.
            using (TransactionScope transaction = new TransactionScope())
            {
                foreach (TerminalFile fileToSave in requestParameter.Files)
                {
                    // A file whose ID matches a stored file is treated as an update; any other
                    // file is inserted as new.
                    TerminalFile registeredFile = TerminalFilesDBHelper.GetTerminalFile(fileToSave.ID);
                    if (registeredFile != null)
                    {
                        bool isCurrentFileUpdated = false;
                        // Contents are compared through their hex string form, so only a byte
                        // difference counts as a content change.
                        string existedContent = HexConverter.ByteArrayToString(registeredFile.FileContent);
                        string contentToSave = HexConverter.ByteArrayToString(fileToSave.FileContent);
                        if (existedContent != contentToSave)
                        {
                            registeredFile.FileContent = fileToSave.FileContent;
                            isCurrentFileUpdated = true;
                        }

                        // A changed category alone is also enough to save the file.
                        if (registeredFile.TerminalFileCategoryId != fileToSave.TerminalFileCategoryId)
                        {
                            registeredFile.TerminalFileCategoryId = fileToSave.TerminalFileCategoryId;
                            isCurrentFileUpdated = true;
                        }

                        //New data to save
                        if (isCurrentFileUpdated)
                        {
                            isFileUpdated = true;
                            TerminalFilesDBHelper.SaveTerminalFile(registeredFile);
                            // The queued entry records the file name as both its old and its new
                            // value.
                            FileChangeAction(profileId, pm.RefrenceId, registeredFile);
                        }
                    }
                    else
                    {
                        //Check unique file name
                        TerminalFile fileWithSameName = TerminalFilesDBHelper.GetTerminalFile(requestParameter.ConfigurationProfileId, fileToSave.FileName);
                        // File names must be unique within the profile; a clash aborts the whole
                        // batch through the transaction.
                        if (fileWithSameName != null)
                            throw new SOLRANEXBusinessException(string.Format(TerminalConstants.FileExistsError, fileToSave.FileName));

                        // The id returned for the inserted file becomes the value of a new profile
                        // parameter, which links the file to the profile.
                        long fileId = TerminalFilesDBHelper.SaveTerminalFile(fileToSave);

                        //save configuration profile parameter
                        ConfigurationProfileParamter paramToSave = new ConfigurationProfileParamter()
                        {
                            ParamterValue = Convert.ToString(fileId),
                            ParameterId = pm.RefrenceId,
                            ConfigurationProfileId = profileId
                        };

                        ConfigurationProfileParamtersDBHelper.SaveConfigurationProfileParamter(paramToSave);

                        // Queued with an empty old value, so its audit text uses the one-value
                        // format.
                        FileAddAction(paramToSave, fileToSave);

                        isFileUpdated = true;
                    }
                }

                //update profie change
                if (isFileUpdated)
                {
                    // Only a batch with at least one change bumps the profile version and writes
                    // audit entries; an unchanged batch also skips the export below.
                    UpdateConfigrationVersion(profileId, requestParameter, pm.Label);
                    // For terminals, the stored update flag is cleared inside the same
                    // transaction.
                    if (isTerminal)
                    {
                        UpdateTerminalConfigurationUpdates(NodeId);
                    }
                }
                // Without Complete, the scope rolls back when disposed and discards every save
                // above.
                transaction.Complete();
            }
            //If it is terminal config -- file is being updated -- Already on config -- need to pull and push
            if (isTerminal && isFileUpdated)
            {
                // The merchant id stays empty unless the terminal has an allowed merchant with
                // active terminals; the first such merchant is used.
                string mId = string.Empty;
                List<Merchant> mrchnts = MerchantDBHelper.GetTerminalAllowedMerchants(NodeId);
                if (mrchnts != null && mrchnts.Count > 0)
                {
                    Merchant activeMerchant = mrchnts.FirstOrDefault(tm => tm.IsTerminalsActive);
                    if (activeMerchant != null)
                    {
                        mId = Convert.ToString(activeMerchant.MerchantId);
                    }
                }

                // The export runs after the commit, so it sees the new files and the new version.
                string configXML = ConfigurationProfilesDBHelper.ExportConfigurationXML(profileId, workingItemName, mId);

                if (!string.IsNullOrWhiteSpace(configXML))
                {
                    // Two hashes are kept: one over the XML's ASCII bytes and one over those bytes
                    // after compression.
                    string hash = DataUtility.GetHashFromFile(Encoding.ASCII.GetBytes(configXML));
                    string compressedHash = DataUtility.GetHashFromFile(DataUtility.Compressdata(Encoding.ASCII.GetBytes(configXML)));

                    // This profile save runs outside the transaction, so the file changes are
                    // already committed when it happens.
                    ConfigurationProfile confProfile = ConfigurationProfilesDBHelper.GetConfigurationProfile(profileId);
                    if (confProfile != null)
                    {
                        confProfile.VersionMd5 = hash;
                        confProfile.CompressedVersionMd5 = compressedHash;
                        ConfigurationProfilesDBHelper.SaveConfigurationProfile(confProfile);
                    }

                    // The XML is returned, together with the serial number when an inventory
                    // record exists for the node, only for terminal changes that produced a
                    // non-blank export.
                    responseParameter.ConfigurationContent = configXML;
                    //Get inventory terminal Serial NO
                    InventoryTerminal invTerminal = InventoryTerminalDBHelper.GetInventoryTerminalByNodeId(NodeId);
                    if (invTerminal != null)
                    {
                        responseParameter.SerialNumber = invTerminal.SerialNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Queues a change entry for an updated file; ActionValue stays empty until
        /// UpdateConfigrationVersion formats it.
        /// </summary>
        private void FileChangeAction(int configurationProfileId, int parameterId, TerminalFile file)
        {
            if (file != null)
            {
                ChangedConfParams.Add(new AuditConfigurationChangeAction()
                {
                    ActionDate = DateTime.Now,
                    ConfigurationProfileId = configurationProfileId,
                    ParameterId = parameterId,
                    ActionName = TerminalConstants.FileChange,
                    ActionValue = string.Empty,
                    OldValue = file.FileName,
                    NewValue = file.FileName

                });
            }
        }

        /// <summary>
        /// Queues an add entry for a new file, taking the profile and parameter ids from the
        /// parameter just saved.
        /// </summary>
        private void FileAddAction(ConfigurationProfileParamter confParam, TerminalFile file)
        {
            if (file != null)
            {
                ChangedConfParams.Add(new AuditConfigurationChangeAction()
                {
                    ActionDate = DateTime.Now,
                    ConfigurationProfileId = confParam.ConfigurationProfileId,
                    ParameterId = confParam.ParameterId,
                    ActionName = TerminalConstants.FileAdd,
                    ActionValue = string.Empty,
                    OldValue = string.Empty,
                    NewValue = file.FileName
                });
            }
        }

        /// <summary>
        /// Gives the profile a new GUID as ConfigurationVersion and the current time as
        /// LastModifiedDate, then attaches every queued change to one audit id and saves each with
        /// its formatted text.
        /// </summary>
        private void UpdateConfigrationVersion(int configId, T requestParameter, string paramLabel)
        {
            ConfigurationProfile confProfileToSave = ConfigurationProfilesDBHelper.GetConfigurationProfile(configId);
            confProfileToSave.LastModifiedDate = DateTime.Now;
            confProfileToSave.ConfigurationVersion = Guid.NewGuid().ToString();

            //Update entery in DB
            ConfigurationProfilesDBHelper.SaveConfigurationProfile(confProfileToSave);
            //Create Audit log
            int auditId = CreateNewAuditAction(requestParameter.SessionIdentifier, requestParameter.IPAddress, requestParameter.UserId, requestParameter.UserName);
            if (ChangedConfParams != null && ChangedConfParams.Any())
            {
                foreach (AuditConfigurationChangeAction cfp in ChangedConfParams)
                {
                    cfp.AuditId = auditId;
                    // The label comes from the file parameter definition; the name and the target
                    // kind come from the fields set in Execute.
                    cfp.ActionValue = FormatActionValue(cfp.OldValue, cfp.NewValue, paramLabel, workingItemName, isTerminal);
                    AuditConfigurationChangeActionDBHelper.SaveAuditConfigurationChangeAction(cfp);
                }
            }
        }

        /// <summary>
        /// Clears IsUpdated on the terminal, saving only when the flag was true.
        /// </summary>
        private void UpdateTerminalConfigurationUpdates(int terminalNodeId)
        {
            var terminal = TerminalDBHelper.GetTerminal(terminalNodeId);
            if (terminal != null && terminal.IsUpdated == true)
            {
                terminal.IsUpdated = false;
                TerminalDBHelper.SaveTerminal(terminal);
            }
        }
        /// <summary>
        /// Reuses the audit found for the session when the lookup returns one; otherwise it creates
        /// an audit for the user and returns the id that SaveAudit gives back.
        /// </summary>
        private int CreateNewAuditAction(string sessionIdentifier, string iPAddress, int UserId, string userName)
        {
            AuditactionLog ad = AuditsDBHelper.GetAuditActionsBySessionIdSelectOne(sessionIdentifier, 0, 0);

            if (ad != null)
            {
                return ad.AuditId;
            }

            Audit audit = new Audit
            {
                SessionId = sessionIdentifier,
                IpAddress = iPAddress,
                UserName = userName,
                Data = string.Empty,
                UserId = UserId
            };

            return AuditsDBHelper.SaveAudit(audit);
        }

        /// <summary>
        /// Builds audit text from the label and the values, then appends the terminal or template
        /// suffix and the name. Example: an empty old value and a new value "boot.bin" give the
        /// one-value format with the label and "boot.bin"; two non-blank values give the two-value
        /// format; two blank values leave only the suffix and name.
        /// </summary>
        private string FormatActionValue(string oldValue, string newValue, string parameterLabel, string name, bool isTerminal)
        {
            string actionValue = string.Empty;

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

            if (isTerminal)
            {
                actionValue = actionValue + TerminalConstants.OnTerminal + name;
            }
            else
            {
                actionValue = actionValue + TerminalConstants.OnTemplate + name;
            }
            return actionValue;
        }

        #endregion
    }
}
