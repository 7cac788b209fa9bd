/*
 * Validates and applies an edit or a deletion of an existing terminal. It keeps the terminal's
 * merchant links, its mVisa account and its wallet account (registered remotely through
 * PWMSCommunicator) in line with the request. The overridden steps share state through instance
 * fields. ValidateRequest loads existingTerminal, primaryMerchant and merchantChannel,
 * BeforeExecute normalises the request and loads existingTerminalMerchants, and Execute relies on
 * both having run before it. Execute maps the request terminal into terminalObj, lets the helper
 * methods adjust it and the primary merchant, and writes everything with one unit-of-work commit.
 * A remote call that fails throws before Execute reaches that commit. Timestamped progress lines
 * gather in serviceLogs and go to LogManager at the end of Execute or when it throws.
 */
using AutoMapper;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TerminalMessages;
using Common.Message.MerchantMessages;
using Common.Message.IntegrationMessages.PWMS;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Hangfire;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.UserManagement;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SOLRANEX.TerminalManagement
{
    /// <summary>
    /// T must be SaveTerminalReq or a subclass and R must be SaveTerminalRes or a subclass. Every
    /// step below reads the terminal through requestParameter.Terminal, so a request without a
    /// Terminal fails as soon as a step touches it.
    /// </summary>
    public class SaveTerminal<T, R> : TransformOperationBase<T, R> where T : SaveTerminalReq, new() where R : SaveTerminalRes, new()
    {
        /// <summary>
        /// Set to true by DeleteTerminal, CheckmVisaAccount, UnRegisterTerminalFromTahweel and
        /// UpdateTerminalForTahweel whenever they change primaryMerchant in memory. DeleteTerminal
        /// and Execute queue the merchant update only when this is true.
        /// </summary>
        protected bool isPrimaryMerchantEdit = false;
        /// <summary>
        /// Loaded in ValidateRequest from PrimaryMerchantRefId, which rejects the request if it is
        /// not found. Later steps dereference it without checking for null, and the wallet and
        /// mVisa helpers change its account fields in place.
        /// </summary>
        protected Merchant primaryMerchant;
        /// <summary>
        /// Stored state of the terminal before this change, loaded in ValidateRequest by NodeId.
        /// The account helpers compare it with the request to decide whether an account is kept,
        /// changed, dropped or created.
        /// </summary>
        protected Terminal existingTerminal;
        /// <summary>
        /// Stored merchant links of the terminal, loaded at the end of BeforeExecute.
        /// SaveTerminalMerchants uses it to decide insert, update or delete. The account helpers
        /// take the old primary merchant from it.
        /// </summary>
        protected List<TerminalMerchantDetails> existingTerminalMerchants;
        /// <summary>
        /// Channel data for the primary merchant, fetched once in ValidateRequest. It supplies the
        /// merchant's mVisa and wallet account ids and flags, the ids sent to PWMS, and the name,
        /// address, category and coordinates used in remote requests.
        /// </summary>
        protected Common.Message.Framework.core.FetchMerchantChannelRes merchantChannel;

        /// <summary>
        /// Collects one line per started and finished step across all overrides. It is passed to
        /// LogManager only in Execute, either after a save or in the catch block.
        /// </summary>
        StringBuilder serviceLogs = new StringBuilder();
        /// <summary>
        /// AutoMapper instance from the shared EntityDBHelper configuration. Every message object
        /// is mapped through it to its EntityDBHelper entity before being handed to CurrentUow.
        /// </summary>
        private readonly IMapper mapper = EntityDBHelper.AutoMapperConfig.Mapper;
        /// <summary>
        /// Entity that Execute finally writes. The instance created here is replaced by the mapping
        /// at the start of Execute, so helpers must change this field, not the request, for a
        /// change to reach the database.
        /// </summary>
        EntityDBHelper.Terminal terminalObj = new EntityDBHelper.Terminal();

        /// <summary>
        /// Classifies the request for the pipeline's audit and approval handling and turns auditing
        /// on. Apart from the log lines, it has no effect on the data.
        /// </summary>
        public override void FillPipelineData(T requestParameter)
        {
            serviceLogs.AppendLine($"--- Start FillPipelineData TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
            this.IsAllowAudit = true;
            // Holds the NodeId as text, for example "15", or null when Terminal is missing or
            // NodeId is zero or negative.
            this.PipelineMagicField = requestParameter.Terminal != null && requestParameter.Terminal.NodeId > 0 ? requestParameter.Terminal.NodeId.ToString() : null;
            this.PipelineOperation = PipelineOperations.TerminalEdit;
            // Both the operation and the approval permission are TerminalEdit, so modifying and
            // deleting need the same permission.
            base.PermisionForApproved = PipelineOperations.TerminalEdit;
            // With NodeId 15 and IsDeleted false the action is ModifyAction. With NodeId 15 and
            // IsDeleted true it is DeleteAction. Any NodeId of 0 or below gives CreateNew,
            // whatever IsDeleted holds.
            if (requestParameter.Terminal != null)
            {
                this.BankIdForAudit = requestParameter.Terminal.BankId;
                if (requestParameter.Terminal.NodeId > 0 && !requestParameter.Terminal.IsDeleted)
                {
                    this.PipelineAction = PipelineActions.ModifyAction;
                }
                else if (requestParameter.Terminal.NodeId > 0 && requestParameter.Terminal.IsDeleted)
                {
                    this.PipelineAction = PipelineActions.DeleteAction;
                }
                else
                {
                    this.PipelineAction = PipelineActions.CreateNew;
                } 
            }
            serviceLogs.AppendLine($"--- End FillPipelineData TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
        }

        /// <summary>
        /// Builds the before-image of the terminal for the audit record and stores it in
        /// CurrentDataForAudit. The snapshot always has empty AllowedMerchants and MerchantsBranch
        /// arrays, so merchant links never appear as prior data.
        /// </summary>
        public override void FillCurrentDataForAudit(T request)
        {
            serviceLogs.AppendLine($"--- Start FillCurrentDataForAudit TerminalId:{request.Terminal.TerminalId} - NodeId: {request.Terminal.NodeId} - Date {DateTime.Now}");
            SaveTerminalReq currentDataForAudit = new SaveTerminalReq();
            Terminal terminal = null;
            // A stored terminal is looked up only for a positive NodeId. Otherwise terminal stays
            // null and the blank branch below is taken.
            if (request.Terminal.NodeId > 0)
            {
                serviceLogs.AppendLine($"--- Start GetTerminal TerminalId:{request.Terminal.TerminalId} - NodeId: {request.Terminal.NodeId} - Date {DateTime.Now}");

                terminal = TerminalDBHelper.GetTerminal(request.Terminal.NodeId);

                serviceLogs.AppendLine($"--- End GetTerminal TerminalId:{request.Terminal.TerminalId} - NodeId: {request.Terminal.NodeId} - Date {DateTime.Now}");
            }
            // With no stored terminal, the snapshot gets an empty Terminal and empty arrays, so
            // the audit compares against blank values instead of null.
            if (terminal == null)
            {
                currentDataForAudit.Terminal = new Terminal();
                currentDataForAudit.TerminalmVisaAccount = null;
                currentDataForAudit.AllowedMerchants = new string[0];
                currentDataForAudit.MerchantsBranch = new string[0];
            }
            else
            {
                currentDataForAudit.Terminal = terminal;
                // The mVisa account is loaded only when the stored terminal references one.
                // Otherwise TerminalmVisaAccount keeps whatever a new SaveTerminalReq holds.
                if (terminal.mVisaAccountId.HasValue)
                {
                    serviceLogs.AppendLine($"--- Start GetmVisaAccount TerminalId:{request.Terminal.TerminalId} - NodeId: {request.Terminal.NodeId} - Date {DateTime.Now}");

                    currentDataForAudit.TerminalmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(terminal.mVisaAccountId.Value);

                    serviceLogs.AppendLine($"--- End GetmVisaAccount TerminalId:{request.Terminal.TerminalId} - NodeId: {request.Terminal.NodeId} - Date {DateTime.Now}");

                }
                currentDataForAudit.AllowedMerchants = new string[0];
                currentDataForAudit.MerchantsBranch = new string[0];
            }
            // The cast through object compiles for any T, but at run time it succeeds only when T
            // is exactly SaveTerminalReq. A base-class instance cannot be cast to a subclass.
            this.CurrentDataForAudit = (T)(object)currentDataForAudit;
            serviceLogs.AppendLine($"--- End FillCurrentDataForAudit TerminalId:{request.Terminal.TerminalId} - NodeId: {request.Terminal.NodeId} - Date {DateTime.Now}");
        }

        /// <summary>
        /// Enforces the edit and delete rules and fills the shared fields that later steps need:
        /// existingTerminal, primaryMerchant and merchantChannel. A delete request returns after
        /// the delete-specific check, so the channel and id checks further down apply only to
        /// edits.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine($"--- Start ValidateRequest TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
            // A missing Terminal is reported as an invalid request. The log line above already
            // reads Terminal, though.
            if (requestParameter.Terminal == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            serviceLogs.AppendLine($"--- Start GetTerminal TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // An edit or delete needs a stored terminal. When no terminal matches the NodeId (as
            // is expected for NodeId 0), the request is rejected, so this operation never creates
            // a terminal.
            this.existingTerminal = TerminalDBHelper.GetTerminal(requestParameter.Terminal.NodeId);

            serviceLogs.AppendLine($"--- End GetTerminal TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            if (this.existingTerminal == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            serviceLogs.AppendLine($"--- Start GetMerchant TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // The primary merchant must exist. The delete path, the account helpers and
            // RegisterTerminalForTahweel use it without further null checks.
            this.primaryMerchant = MerchantDBHelper.GetMerchant(requestParameter.PrimaryMerchantRefId, false);

            serviceLogs.AppendLine($"--- End GetMerchant TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            if (this.primaryMerchant == null)
            {
                throw new SOLRANEXBusinessException("Please select primary merchant");
            }

            // The acquirer terminal id must be unique within the bank. A match on another NodeId
            // rejects the request; a match on this same terminal is allowed. BankId.Value throws
            // InvalidOperationException if BankId is null whenever an acquirer id is given.
            if (!string.IsNullOrWhiteSpace(requestParameter.Terminal.AcquirerTerminalId))
            {
                Terminal terminalForAcquirer = TerminalDBHelper.GetTerminalByAcquirerTerminalId(requestParameter.Terminal.AcquirerTerminalId, requestParameter.Terminal.BankId.Value);
                if (terminalForAcquirer != null && terminalForAcquirer.NodeId != requestParameter.Terminal.NodeId)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminalAquirerId);
                }
            }

            serviceLogs.AppendLine($"--- Start FetchMerchantChannel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // Fetched here, after primaryMerchant is known, because both the delete check and the
            // DigQR checks below read it, and Execute's helpers reuse it.
            Framework.Core.FetchMerchantChannel fetchMerchantChannelOp = new Framework.Core.FetchMerchantChannel();
            merchantChannel = fetchMerchantChannelOp.ExecuteOperation(new Common.Message.Framework.core.FetchMerchantChannelReq { Merchant = primaryMerchant });

            serviceLogs.AppendLine($"--- End FetchMerchantChannel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // Deleting skips every remaining rule, including the channel and terminal-id checks,
            // and returns straight away.
            if (requestParameter.Terminal.IsDeleted)
            {
                serviceLogs.AppendLine($"--- End Delete TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                // This check applies only when the DigQR terminal being deleted uses mVisa and
                // carries the same mVisa account id as the merchant channel. In that case a
                // MerchantDigitalQrwithmVisa count above 1 blocks the deletion. A count of 2
                // throws, a count of 1 is allowed, and a null result is also allowed.
                if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.DigQR
                    && requestParameter.Terminal.IsMVisa
                    && merchantChannel.mVisaAccountId.HasValue
                    && merchantChannel.mVisaAccountId == requestParameter.Terminal.mVisaAccountId)
                {
                    //check related terminal count
                    CountEntities entityToCount = CountEntities.MerchantDigitalQrwithmVisa;
                    EntityCount entityToCountResult = CountDBHelper.GetEntityCount(entityToCount, 0, 0, 0, merchantChannel.MerchantRefIdForSupportServices, null, null, null, null);
                    if (entityToCountResult != null && entityToCountResult.Count > 1)
                    {
                        throw new SOLRANEXBusinessException("Can't delete digitalQR terminal because another terminal is related ");
                    }
                }
                serviceLogs.AppendLine($"--- End Delete TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                return;
            }
            // For a DigQR terminal, each channel it asks for must already be set up on the primary
            // merchant. Wallet needs merchantChannel.WalletAccountId, and mVisa needs
            // merchantChannel.mVisaAccountId.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.DigQR)
            {
                if (requestParameter.Terminal.IsTahweel)
                {
                    if (!merchantChannel.WalletAccountId.HasValue)
                    {
                        throw new SOLRANEXBusinessException("Primary merchant isn't enabled for Meeza Digital");
                    }
                }
                if (requestParameter.Terminal.IsMVisa)
                {
                    if (!merchantChannel.mVisaAccountId.HasValue)
                    {
                        throw new SOLRANEXBusinessException("Primary merchant isn't enabled for mVisa");
                    }
                }
                // The suspension rules below are skipped when the stored terminal already shares
                // the merchant's mVisa account or the merchant's wallet account. Otherwise, if the
                // merchant has mVisa or wallet switched off (IsmVisa or IsTahweel false) while the
                // terminal keeps that channel unsuspended, the request is rejected.
                if (!((merchantChannel.mVisaAccountId.HasValue && existingTerminal.mVisaAccountId == merchantChannel.mVisaAccountId)
                    || (merchantChannel.WalletAccountId.HasValue && existingTerminal.WalletAccountId == merchantChannel.WalletAccountId)))
                {
                    if (requestParameter.Terminal.IsMVisa && !merchantChannel.IsmVisa && !requestParameter.Terminal.SuspendmVisa)
                    {
                        throw new SOLRANEXBusinessException("Primary merchant has Suspended mVisa , must Suspend Terminal mVisa");
                    }

                    if (requestParameter.Terminal.IsTahweel && !merchantChannel.IsTahweel && !requestParameter.Terminal.SuspendTahweel)
                    {
                        throw new SOLRANEXBusinessException("Primary merchant has Suspended Meeza Digital , must Suspend terminal Tahweel");
                    }
                }
            }

            // Attend, Agent and Cashier terminals that use wallet or mVisa must point at a DigQR
            // terminal through DigQRNodeId. Card-only terminals of these types need no link.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Attend ||
                requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Agent ||
                requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Cashier
                )
            {
                if (requestParameter.Terminal.IsTahweel || requestParameter.Terminal.IsMVisa)
                {
                    if (requestParameter.Terminal.DigQRNodeId == null)
                    {
                        throw new SOLRANEXBusinessException("Please select digital QR terminal");
                    }
                }
            }
            // Every edited terminal must keep at least one of card, wallet or mVisa. Dropping all
            // three is only allowed by deleting the terminal.
            if (requestParameter.Terminal.IsCard == false && requestParameter.Terminal.IsTahweel == false && requestParameter.Terminal.IsMVisa == false)
            {
                throw new SOLRANEXBusinessException("Please choose terminal channel or delete this terminal");
            }
            // A positive TerminalId needs at least six characters in its text form. 12345 gives
            // "12345", length 5, and is rejected; 123456 passes. Zero or negative ids skip this
            // rule.
            if (requestParameter.Terminal.TerminalId > 0 && requestParameter.Terminal.TerminalId.ToString().Length < 6)
            {
                throw new SOLRANEXBusinessException("Terminal Id shouldn't be less than 6 digits");
            }

            serviceLogs.AppendLine($"--- Start GetAllTerminalsByTerminalId TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            var terminals = TerminalDBHelper.GetAllTerminalsByTerminalId(requestParameter.Terminal.TerminalId);

            serviceLogs.AppendLine($"--- End GetAllTerminalsByTerminalId TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // The terminal id must be unique: any stored terminal with the same TerminalId but a
            // different NodeId rejects the request. A null or empty result passes.
            if (terminals != null && terminals.FirstOrDefault(t => t.NodeId != requestParameter.Terminal.NodeId) != null)
            {
                throw new SOLRANEXBusinessException(TerminalConstants.TerminalIdAlreadyExist);
            }

            serviceLogs.AppendLine($"--- End ValidateRequest TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

        }

        /// <summary>
        /// Clears request fields that do not apply to the terminal type, so they are not mapped
        /// into terminalObj. It then makes sure the merchant arrays are usable and loads the stored
        /// merchant links. Execute depends on every one of these changes.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine($"--- Start BeforeExecute TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // A DigQR terminal never takes card payments and never links to another DigQR
            // terminal. Every other type loses its suspend flags and mVisa account id, which only
            // a DigQR terminal carries.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.DigQR)
            {
                requestParameter.Terminal.IsCard = false;
                requestParameter.Terminal.DigQRNodeId = null;
            }
            else
            {
                requestParameter.Terminal.SuspendmVisa = false;
                requestParameter.Terminal.SuspendTahweel = false;
                requestParameter.Terminal.mVisaAccountId = null;
            }
            // Only Cashier keeps WT_Domain. A Cashier keeps its DigQR link only while it uses
            // wallet or mVisa, and keeps WT_PublicKey and WT_HostRefId only while it takes cards.
            // Every other type loses all three WT_ fields.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Cashier)
            {
                if (!requestParameter.Terminal.IsTahweel && !requestParameter.Terminal.IsMVisa)
                {
                    requestParameter.Terminal.DigQRNodeId = null;
                }
                if (!requestParameter.Terminal.IsCard)
                {
                    requestParameter.Terminal.WT_PublicKey = null;
                    requestParameter.Terminal.WT_HostRefId = null;
                }
            }
            else
            {
                requestParameter.Terminal.WT_Domain = null;
                requestParameter.Terminal.WT_PublicKey = null;
                requestParameter.Terminal.WT_HostRefId = null;

            }
            // Agent and Attend keep their extra allowed merchants, template and application
            // version, and drop the DigQR link when neither wallet nor mVisa is used. All other
            // types, Cashier and DigQR included, lose the extra allowed merchants, template and
            // application version.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Agent ||
                requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Attend
                )
            {
                if (!requestParameter.Terminal.IsTahweel && !requestParameter.Terminal.IsMVisa)
                {
                    requestParameter.Terminal.DigQRNodeId = null;
                }
            }
            else
            {
                requestParameter.AllowedMerchants = new string[0];
                requestParameter.Terminal.TerminalTemplateId = null;
                requestParameter.Terminal.ApplicationVersionId = null;
            }
            // Null arrays become empty ones, so the loops in SaveTerminalMerchants and
            // AddQrNodeToBranch can enumerate them without a null check.
            if (requestParameter.AllowedMerchants == null)
            {
                requestParameter.AllowedMerchants = new string[0];
            }
            if (requestParameter.MerchantsBranch == null)
            {
                requestParameter.MerchantsBranch = new string[0];
            }
            // The primary merchant is always appended. AllowedMerchants therefore never ends
            // empty, and it can list the primary twice if the caller already included it. For
            // example, ["7"] with primary 9 becomes ["7","9"].
            var allowedMerchants = requestParameter.AllowedMerchants.ToList();
            allowedMerchants.Add(requestParameter.PrimaryMerchantRefId.ToString());
            requestParameter.AllowedMerchants = allowedMerchants.ToArray();

            serviceLogs.AppendLine($"--- Start GetTerminalMerchantByNodeId TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // Loaded after the normalisation above. SaveTerminalMerchants compares
            // AllowedMerchants against this list, and the account helpers look up the old primary
            // link in it.
            this.existingTerminalMerchants = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(requestParameter.Terminal.NodeId);

            serviceLogs.AppendLine($"--- End GetTerminalMerchantByNodeId TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            serviceLogs.AppendLine($"--- End BeforeExecute TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

        }

        /// <summary>
        /// Maps the request into terminalObj, then takes either the delete path or the save path.
        /// The save path runs, in order: merchant links, Cashier links on the DigQR terminal, DigQR
        /// account handling, the VPos config, then the terminal and merchant updates and one
        /// commit.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                // Mapping happens first so that the helpers below change terminalObj.
                // CheckmVisaAccount also writes the allocated account id back into the request.
                terminalObj = mapper.Map<EntityDBHelper.Terminal>(requestParameter.Terminal);

                serviceLogs.AppendLine($"--- Start Execute TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                // The delete path commits its own changes and returns before the LogManager call
                // at the end of the try block.
                if (requestParameter.Terminal.IsDeleted)
                {
                    serviceLogs.AppendLine($"--- Start DeleteTerminal TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                    DeleteTerminal(requestParameter);

                    serviceLogs.AppendLine($"--- End DeleteTerminal TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                    // Wait blocks until the asynchronous commit finishes, so a failed commit
                    // throws into the catch block below.
                    base.CurrentUow.Commit().Wait();

                    return;
                }

                serviceLogs.AppendLine($"--- Start SaveTerminalMerchants TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                SaveTerminalMerchants(requestParameter);

                serviceLogs.AppendLine($"--- End SaveTerminalMerchants TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                serviceLogs.AppendLine($"--- Start AddQrNodeToBranch TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                // Runs after SaveTerminalMerchants so the Cashier's links are queued first. It
                // acts only for a Cashier with a DigQR link.
                AddQrNodeToBranch(requestParameter);

                serviceLogs.AppendLine($"--- End AddQrNodeToBranch TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                // The account checks run only for DigQR terminals, since BeforeExecute strips
                // mVisa data from other types. Either check may call PWMS or throw before anything
                // here is committed.
                if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.DigQR)
                {

                    serviceLogs.AppendLine($"--- Start CheckTahweelAccount TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                    CheckTahweelAccount(requestParameter, responseParameter);

                    serviceLogs.AppendLine($"--- End CheckTahweelAccount TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                    serviceLogs.AppendLine($"--- Start CheckmVisaAccount TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                    CheckmVisaAccount(requestParameter, responseParameter);

                    serviceLogs.AppendLine($"--- End CheckmVisaAccount TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
                }
                // The VPos configuration is saved only when the resource EnvironmentName equals
                // the text of EnvironmentName.UAT. Its NodeId is copied from terminalObj so the
                // config row points at this terminal.
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.UAT.ToString()))
                {
                    if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.VPos)
                    {
                        requestParameter.vposTerminalConfig.NodeId = terminalObj.NodeId;
                        serviceLogs.AppendLine($"--- Start SaveVposTerminalConfig TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
                        CurrentUow.VposTerminalConfig.Update(mapper.Map<EntityDBHelper.VposTerminalConfig>(requestParameter.vposTerminalConfig));
                        serviceLogs.AppendLine($"--- End SaveVposTerminalConfig TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
                    }
                }

                serviceLogs.AppendLine($"--- Start SaveTerminal TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                // The terminal update, any primary merchant update, and every link and account
                // change queued by the helpers are written together by the single Commit below.
                CurrentUow.Terminal.Update(terminalObj);
                if (isPrimaryMerchantEdit)
                {
                    CurrentUow.Merchant.Update(mapper.Map<EntityDBHelper.Merchant>(primaryMerchant));
                }

                CurrentUow.Commit().Wait();

                // The response NodeId is read from terminalObj after the commit.
                responseParameter.NodeId = terminalObj.NodeId;

                serviceLogs.AppendLine($"--- End SaveTerminal TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                //TerminalActivationAudit Section
                if (existingTerminal != null && (existingTerminal.Status != requestParameter.Terminal.Status))
                {
                    // An activation audit is queued only when the status changed and the previous
                    // status was Active or Stopped. IsActive is false only when the new status is
                    // Stopped: Active to Stopped gives false, and Stopped to Active gives true.
                    if (existingTerminal.Status == (int)Statuses.Active || existingTerminal.Status == (int)Statuses.Stopped)
                    {
                        serviceLogs.AppendLine($"--- Start TerminalSaveAudit TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                        // Hangfire records the method call and its arguments at enqueue time, so
                        // AuditDate is the enqueue time. The insert runs later in a background
                        // job, outside this unit of work.
                        BackgroundJob.Enqueue(() => TerminalActivationAuditDBHelper.SaveAudit(new TerminalActivationAudit()
                        {
                            AuditDate = DateTime.Now,
                            IsActive = requestParameter.Terminal.Status != (int)Statuses.Stopped,
                            NodeId = responseParameter.NodeId
                        }));
                        serviceLogs.AppendLine($"--- End TerminalSaveAudit TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                    }
                }

                serviceLogs.AppendLine($"--- End Execute TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                LogManager.LogMessage(serviceLogs, "SaveTerminal");
            }
            catch (Exception ex)
            {
                // The exception message is added to the collected lines, the lines are logged, and
                // the exception is thrown again to the caller.
                serviceLogs.AppendLine($"--- Exception:{ex.Message} - Date {DateTime.Now}");

                LogManager.LogMessage(serviceLogs, "SaveTerminal");
                throw ex;
            }
        }

        /// <summary>
        /// For a Cashier linked to a DigQR terminal, copies the Cashier's allowed merchants and
        /// branches onto the DigQR terminal's merchant links. Missing links are inserted and
        /// present ones get their branch and primary flag updated. Unlike SaveTerminalMerchants, it
        /// never deletes links from the DigQR terminal.
        /// </summary>
        private void AddQrNodeToBranch(T requestParameter)
        {
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Cashier)
            {
                if (requestParameter.Terminal.DigQRNodeId != null)
                {
                    var existingMerchant = CurrentUow.TerminalMerchant.GetAll(s => s.NodeId == requestParameter.Terminal.DigQRNodeId, "");
                    Dictionary<string, long> merchantBranchesMapping = new Dictionary<string, long>();
                    if (requestParameter.MerchantsBranch != null && requestParameter.MerchantsBranch.Any())
                    {
                        foreach (var merchantbranch in requestParameter.MerchantsBranch)
                        {
                            if (!string.IsNullOrWhiteSpace(merchantbranch))
                            {
                                // Each entry has the form merchant-branch: "1024-7" maps key
                                // "1024" to branch 7, and "1024-7-9" also gives 7. Entries without
                                // a dash are ignored, and the first entry for a merchant wins. A
                                // non-numeric branch part makes Convert.ToInt64 throw
                                // FormatException.
                                string[] tokens = merchantbranch.Split('-');
                                if (tokens.Length > 1 && !merchantBranchesMapping.ContainsKey(tokens[0]))
                                {
                                    merchantBranchesMapping.Add(tokens[0], Convert.ToInt64(tokens[1]));
                                }
                            }
                        }
                    }
                    foreach (var merchant_RefId in requestParameter.AllowedMerchants)
                    {

                        // Every allowed merchant must parse as an int, or Convert.ToInt32 throws
                        // FormatException and Execute fails before committing.
                        int merchantRefId = Convert.ToInt32(merchant_RefId);
                        if (!existingMerchant.Any(tm => tm.MerchantRefID == merchantRefId))
                        {
                            // A new link on the DigQR terminal is primary only for the request's
                            // primary merchant.
                            TerminalMerchant terminalMerchant = new TerminalMerchant
                            {
                                MerchantRefId = merchantRefId,
                                NodeId = requestParameter.Terminal.DigQRNodeId.Value,
                                IsPrimary = requestParameter.PrimaryMerchantRefId == merchantRefId
                            };
                            // The branch lookup uses the merchant text exactly as listed. A branch
                            // applies only when the MerchantsBranch key has the same spelling as
                            // the AllowedMerchants entry.
                            if (merchantBranchesMapping.ContainsKey(merchant_RefId))
                            {
                                terminalMerchant.MerchantBranchId = merchantBranchesMapping[merchant_RefId];
                            }
                            CurrentUow.TerminalMerchant.Insert(mapper.Map<EntityDBHelper.TerminalMerchant>(terminalMerchant));
                        }
                        else
                        {
                            // An existing link takes the listed branch or has its branch cleared,
                            // and has its primary flag recalculated. The entity from CurrentUow is
                            // updated directly, without mapping.
                            var tm = existingMerchant.FirstOrDefault(d => d.MerchantRefID == merchantRefId && d.NodeId == requestParameter.Terminal.DigQRNodeId);
                            if (merchantBranchesMapping.ContainsKey(merchant_RefId))
                            {
                                tm.MerchantBranchId = merchantBranchesMapping[merchant_RefId];
                            }
                            else
                            {
                                tm.MerchantBranchId = null;
                            }
                            tm.IsPrimary = merchantRefId == requestParameter.PrimaryMerchantRefId;
                            CurrentUow.TerminalMerchant.Update(tm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the terminal held in terminalObj. For a DigQR terminal it first unregisters the
        /// wallet remotely and releases the mVisa account. It then detaches users, returns
        /// inventory to stock, deletes the terminal row and queues any primary merchant change.
        /// Execute commits afterwards.
        /// </summary>
        protected void DeleteTerminal(T requestParameter)
        {
            if (terminalObj.TerminalTypeId == (int)TerminalTypes.DigQR)
            {

                //If Terminal has Teahweel delete wallet account on CUBE and PWMS side
                if (terminalObj.WalletAccountId != null && terminalObj.IsTahweel == true)
                {
                    // Unregistering happens before any local deletion is committed. A failed
                    // remote reply throws and stops the whole deletion.
                    WalletAccount existingWalletAccount = WalletAccountDBHelper.GetWalletAccountById(terminalObj.WalletAccountId.Value);
                    serviceLogs.AppendLine($"--- Start UnRegisterTerminalFromTahweel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                    UnRegisterTerminalFromTahweel(requestParameter, existingWalletAccount);

                    serviceLogs.AppendLine($"--- End UnRegisterTerminalFromTahweel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
                }
                //If Terminal  has Visa delete mvisa account 
                if (terminalObj.mVisaAccountId != null && terminalObj.IsMVisa == true)
                {
                    //check related terminal count
                    CountEntities entityToCount = CountEntities.TerminalRelativeDigitalQrwithmVisa;
                    // When the TerminalRelativeDigitalQrwithmVisa count is above zero, DigQRNodeId
                    // is kept only while IsTahweel or IsMVisa is still set on terminalObj.
                    // Otherwise it is cleared. The result must not be null here.
                    EntityCount entityToCountResult = CountDBHelper.GetEntityCount(entityToCount, 0, 0, terminalObj.NodeId, null, null, null, null, null);
                    if (entityToCountResult.Count > 0)
                    {
                        serviceLogs.AppendLine($"--- Start DeleteDigitalQRRelativeTerminalsFormVisa TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                        terminalObj.DigQRNodeId = terminalObj.IsTahweel || terminalObj.IsMVisa ? terminalObj.DigQRNodeId : null;

                        serviceLogs.AppendLine($"--- End DeleteDigitalQRRelativeTerminalsFormVisa TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
                    }
                }

                // The mVisa fields on terminalObj are always cleared for a DigQR deletion, whether
                // or not an account was set.
                terminalObj.mVisaAccountId = null;
                terminalObj.IsMVisa = false;
                terminalObj.SuspendmVisa = false;
                // If the stored terminal used an mVisa account flagged IsMerchant, the primary
                // merchant loses its mVisa account and flag. isPrimaryMerchantEdit is set so the
                // merchant update is queued below.
                if (existingTerminal != null && existingTerminal.IsMVisa)
                {
                    if (existingTerminal.mVisaAccountId.HasValue)
                    {
                        mVisaAccount existingmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(existingTerminal.mVisaAccountId.Value);
                        if (existingmVisaAccount != null && existingmVisaAccount.IsMerchant)
                        {
                            primaryMerchant.IsmVisa = false;
                            primaryMerchant.mVisaAccountId = null;
                            isPrimaryMerchantEdit = true;
                        }
                    }
                }
            }
            // Users bound to the terminal are marked deleted, detached from it and given the
            // Deleted status, for every terminal type.
            List<UserProfile> userProfiles = UserProfileDBHelper.GetTerminalUserProfiles(terminalObj.NodeId);
            if (userProfiles != null && userProfiles.Count > 0)
            {
                serviceLogs.AppendLine($"--- Start DeleteTerminalUsers TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                foreach (UserProfile userProfile in userProfiles)
                {
                    userProfile.IsDeleted = true;
                    userProfile.TerminalNodeId = null;
                    userProfile.Status = (int)UserProfileStatus.Deleted;

                    CurrentUow.UserProfile.Update(mapper.Map<EntityDBHelper.UserProfile>(userProfile));
                }
                serviceLogs.AppendLine($"--- End DeleteTerminalUsers TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
            }

            // Only Agent and Attend terminals have an inventory device. It goes back to Stock with
            // no deploy date and no terminal.
            if (terminalObj.TerminalTypeId == (int)TerminalTypes.Agent || terminalObj.TerminalTypeId == (int)TerminalTypes.Attend)
            {
                var inventoryTerminal = InventoryTerminalDBHelper.GetInventoryTerminalByNodeId(terminalObj.NodeId);
                if (inventoryTerminal != null)
                {
                    inventoryTerminal.DeployDate = null;
                    inventoryTerminal.TerminalNodeId = null;
                    inventoryTerminal.StatusId = (int)InventoryItemStatus.Stock;
                    CurrentUow.InventoryItems_InventoryTerminal.Update(mapper.Map<EntityDBHelper.InventoryItems_InventoryTerminal>(inventoryTerminal));
                }
            }

            // SIM cards bound to the terminal go back to Stock for any terminal type.
            var inventorySimCards = InventorySIMCardDBHelper.GetInventorySIMCardByNodeId(terminalObj.NodeId);
            if (inventorySimCards != null)
            {
                foreach (var inventorySimCard in inventorySimCards)
                {
                    inventorySimCard.DeployDate = null;
                    inventorySimCard.TerminalNodeId = null;
                    inventorySimCard.StatusId = (int)InventoryItemStatus.Stock;
                    CurrentUow.InventoryItems_SIMCard.Update(mapper.Map<EntityDBHelper.InventoryItems_SIMCard>(inventorySimCard));
                }
            }
            serviceLogs.AppendLine($"--- Start DeleteTerminal DB TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // The row is deleted through TerminalDBHelper using the request terminal, not
            // terminalObj and not CurrentUow.
            TerminalDBHelper.DeleteTerminal(requestParameter.Terminal);

            serviceLogs.AppendLine($"--- End DeleteTerminal DB TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // Queued after all the account helpers, so it carries every change they made to
            // primaryMerchant.
            if (isPrimaryMerchantEdit)
            {
                CurrentUow.Merchant.Update(mapper.Map<EntityDBHelper.Merchant>(primaryMerchant));
            }
        }

        /// <summary>
        /// Handles the DigQR terminal's mVisa account in three cases. If the stored terminal had an
        /// active account and keeps mVisa, the account is updated. If it had one and drops mVisa,
        /// the account is detached. If it had none and asks for mVisa, a new one is allocated
        /// through MVisaBinMerchant. If it had none and asks for none, nothing happens.
        /// </summary>
        protected void CheckmVisaAccount(T requestParameter, R responseParameter)
        {
            if (existingTerminal.mVisaAccountId.HasValue && existingTerminal.IsMVisa)
            {
                mVisaAccount existingTerminalmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(existingTerminal.mVisaAccountId.GetValueOrDefault());
                // The old primary link comes from existingTerminalMerchants and is dereferenced
                // without a null check, so a terminal with an mVisa account must have a primary
                // link stored.
                TerminalMerchantDetails primaryRefMerchant = existingTerminalMerchants.FirstOrDefault(f => f.IsPrimary);
                if (requestParameter.Terminal.IsMVisa)
                {
                    // A merchant-level account (IsMerchant) cannot follow a change of primary
                    // merchant. With an old primary of 10 and a new primary of 20 (channel ref
                    // 20), the request is rejected. With 10 as old primary, new primary and
                    // channel ref, it passes.
                    if (primaryRefMerchant.MerchantRefId != merchantChannel.MerchantRefIdForSupportServices
                            && primaryRefMerchant.MerchantRefId != primaryMerchant.MerchantRefId
                            && existingTerminalmVisaAccount.IsMerchant)
                    {
                        throw new SOLRANEXBusinessException("Cannot update parent merchant Digital QR");
                    }
                    // The request's account record is updated for the new primary merchant and
                    // this terminal. IsMerchant is taken from the stored account, not from the
                    // request, and TerminalmVisaAccount must not be null.
                    requestParameter.TerminalmVisaAccount.IsMerchant = existingTerminalmVisaAccount.IsMerchant;
                    requestParameter.TerminalmVisaAccount.MerchantRefId = requestParameter.PrimaryMerchantRefId;
                    requestParameter.TerminalmVisaAccount.TerminalNodeId = requestParameter.Terminal.NodeId;
                    requestParameter.TerminalmVisaAccount.IsTemp = false;
                    // The chained assignment puts the request account's Id on both the request
                    // terminal and terminalObj, so the saved terminal references it.
                    requestParameter.Terminal.mVisaAccountId = terminalObj.mVisaAccountId = requestParameter.TerminalmVisaAccount.Id;
                    requestParameter.TerminalmVisaAccount.LastUpdateDateTime = DateTime.Now;
                    var entity = mapper.Map<EntityDBHelper.mVisaAccount>(requestParameter.TerminalmVisaAccount);
                    CurrentUow.mVisaAccount.Update(entity);
                    // A merchant-level account on a merchant without an aggregator is also the
                    // merchant's own account. The merchant gets the same id, and its IsmVisa
                    // becomes the opposite of SuspendmVisa.
                    if (existingTerminalmVisaAccount.IsMerchant && primaryMerchant.AggregatorId == null)
                    {
                        primaryMerchant.mVisaAccountId = requestParameter.Terminal.mVisaAccountId;
                        primaryMerchant.IsmVisa = !requestParameter.Terminal.SuspendmVisa;
                        isPrimaryMerchantEdit = true;
                    }
                }
                else
                {//delete mVisaAccount
                 //check related terminal count
                    CountEntities entityToCount = CountEntities.TerminalRelativeDigitalQrwithmVisa;
                    // mVisa is being dropped. When related terminals exist, DigQRNodeId is kept
                    // only while wallet or mVisa is still set on terminalObj.
                    EntityCount entityToCountResult = CountDBHelper.GetEntityCount(entityToCount, 0, 0, requestParameter.Terminal.NodeId, null, null, null, null, null);
                    if (entityToCountResult.Count > 0)
                    {
                        terminalObj.DigQRNodeId = terminalObj.IsTahweel || terminalObj.IsMVisa ? terminalObj.DigQRNodeId : null;
                    }
                    // IsMVisa on terminalObj is already false from the mapped request, so only the
                    // account id and the suspend flag are cleared here.
                    terminalObj.mVisaAccountId = null;
                    terminalObj.SuspendmVisa = false;
                    // Dropping a merchant-level account also switches mVisa off on the primary
                    // merchant, which is saved with the terminal.
                    if (existingTerminalmVisaAccount.IsMerchant)
                    {
                        primaryMerchant.IsmVisa = false;
                        primaryMerchant.mVisaAccountId = null;
                        isPrimaryMerchantEdit = true;
                    }

                }
            }
            else if (requestParameter.Terminal.IsMVisa)
            {
                //create a new mVisa account
                MVisaBinMerchant mVisaBin = new MVisaBinMerchant();
                // The allocation request is for a terminal-level account (IsMerchant false) of the
                // terminal's bank. A null or non-positive NewId means no account could be
                // allocated, and the request fails.
                mVisaBin.AllowAnonymous = true;
                MVisaBinMerchantReq mvisaBinMerchantReq = new MVisaBinMerchantReq() { BankId = requestParameter.Terminal.BankId.Value, IsMerchant = false, MerchantRefId = requestParameter.PrimaryMerchantRefId, TerminalNodeId = requestParameter.Terminal.NodeId };
                MVisaBinMerchantRes mvisaBinmerchantRes = mVisaBin.ExecuteOperation(mvisaBinMerchantReq);
                if (mvisaBinmerchantRes.NewId == null || mvisaBinmerchantRes.NewId <= 0)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.NoAvailableMVisaDataExceedRange);
                }
                terminalObj.mVisaAccountId = mvisaBinmerchantRes.NewId;
                ((SaveTerminalReq)requestParameter).TerminalmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(terminalObj.mVisaAccountId.GetValueOrDefault());
                // The allocated account is reloaded. Merchant, terminal and IsTemp are filled in
                // only when it has no MerchantRefId yet. It is then attached to
                // terminalObj.mVisaAccount so it is written with the terminal at Execute's commit.
                if (requestParameter.TerminalmVisaAccount != null && requestParameter.TerminalmVisaAccount.MerchantRefId == null)
                {
                    requestParameter.TerminalmVisaAccount.MerchantRefId = requestParameter.PrimaryMerchantRefId;
                    requestParameter.TerminalmVisaAccount.TerminalNodeId = requestParameter.Terminal.NodeId;
                    requestParameter.TerminalmVisaAccount.IsTemp = false;
                }
                terminalObj.mVisaAccount = mapper.Map<EntityDBHelper.mVisaAccount>(requestParameter.TerminalmVisaAccount);
            }

        }

        /// <summary>
        /// Handles the DigQR terminal's wallet account in three cases. If the stored terminal had
        /// an active account and keeps wallet, PWMS is updated when something relevant changed. If
        /// it had one and drops wallet, the account is unregistered. If it had none and asks for
        /// wallet, a new one is registered.
        /// </summary>
        protected void CheckTahweelAccount(T requestParameter, R responseParameter)
        {

            if (existingTerminal.WalletAccountId.HasValue
                && existingTerminal.IsTahweel)
            {
                WalletAccount existingWalletAccount = WalletAccountDBHelper.GetWalletAccountById(existingTerminal.WalletAccountId.GetValueOrDefault());
                TerminalMerchantDetails primaryRefMerchant = existingTerminalMerchants.FirstOrDefault(f => f.IsPrimary);

                if (requestParameter.Terminal.IsTahweel)
                {
                    // The primary counts as changed when the stored primary link's merchant
                    // differs from merchantChannel.MerchantRefIdForSupportServices, which is the
                    // request's primary merchant side.
                    bool isPrimaryMerchanChanged = primaryRefMerchant.MerchantRefId != merchantChannel.MerchantRefIdForSupportServices;
                    // PWMS is called only when the primary merchant, SuspendTahweel or Status
                    // changed. With none of these changed, nothing is sent and the wallet stays as
                    // it is.
                    if (isPrimaryMerchanChanged || existingTerminal.SuspendTahweel != requestParameter.Terminal.SuspendTahweel || existingTerminal.Status != requestParameter.Terminal.Status)
                    {
                        // A parent wallet account cannot move to another primary merchant.
                        if (existingWalletAccount.IsParent && primaryRefMerchant.MerchantRefId != merchantChannel.MerchantRefIdForSupportServices)
                        {
                            throw new SOLRANEXBusinessException("Cannot update parent merchant Digital QR");
                        }

                        serviceLogs.AppendLine($"--- Start UpdateTerminalForTahweel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                        // isLocalUpdate is true when the primary is unchanged. For example, only
                        // toggling SuspendTahweel sends IsLocalUpdate true, while a new primary
                        // merchant sends false.
                        UpdateTerminalForTahweel(requestParameter, primaryRefMerchant, existingWalletAccount, !isPrimaryMerchanChanged);

                        serviceLogs.AppendLine($"--- End UpdateTerminalForTahweel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                        // After a primary merchant change, DigQRNodeId is recalculated in the same
                        // way as when an account is removed.
                        if (isPrimaryMerchanChanged)
                        {
                            //check related terminal count
                            CountEntities entityToCount = CountEntities.TerminalRelativeDigitalQrwithmVisa;
                            EntityCount entityToCountResult = CountDBHelper.GetEntityCount(entityToCount, 0, 0, requestParameter.Terminal.NodeId, null, null, null, null, null);
                            if (entityToCountResult.Count > 0)
                            {
                                terminalObj.DigQRNodeId = terminalObj.IsTahweel || terminalObj.IsMVisa ? terminalObj.DigQRNodeId : null;
                            }
                        }
                    }
                }
                else
                {
                    //delete wallet account on CUBE and PWMS side
                    serviceLogs.AppendLine($"--- Start UnRegisterTerminalFromTahweel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                    // Wallet is dropped. The account is unregistered remotely, and a failure
                    // throws before Execute commits.
                    UnRegisterTerminalFromTahweel(requestParameter, existingWalletAccount);

                    serviceLogs.AppendLine($"--- End UnRegisterTerminalFromTahweel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
                }
            }
            else if (requestParameter.Terminal.IsTahweel)
            {
                // The terminal asks for wallet but had no active account, so a new one is
                // registered remotely.
                serviceLogs.AppendLine($"--- Start RegisterTerminalForTahweel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

                RegisterTerminalForTahweel(requestParameter, responseParameter);

                serviceLogs.AppendLine($"--- End RegisterTerminalForTahweel TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");
            }
        }

        /// <summary>
        /// Synchronises the terminal's stored merchant links with AllowedMerchants. Missing
        /// merchants are inserted, listed ones get their branch and primary flag updated, and
        /// stored ones no longer listed are deleted. Stored {10,11} with allowed {"11","12"} and
        /// primary 12: 11 is updated as not primary, 12 is inserted as primary, and 10 is deleted.
        /// </summary>
        protected void SaveTerminalMerchants(T requestParameter)
        {

            // Parses the merchant-branch entries with the same rules as AddQrNodeToBranch: the
            // first entry per merchant wins, and a non-numeric branch throws.
            Dictionary<string, long> merchantBranchesMapping = new Dictionary<string, long>();
            if (requestParameter.MerchantsBranch != null && requestParameter.MerchantsBranch.Any())
            {
                foreach (var merchantbranch in requestParameter.MerchantsBranch)
                {
                    if (!string.IsNullOrWhiteSpace(merchantbranch))
                    {
                        string[] tokens = merchantbranch.Split('-');
                        if (tokens.Length > 1 && !merchantBranchesMapping.ContainsKey(tokens[0]))
                        {
                            merchantBranchesMapping.Add(tokens[0], Convert.ToInt64(tokens[1]));
                        }
                    }
                }
            }
            foreach (var merchant_RefId in requestParameter.AllowedMerchants)
            {
                int merchantRefId = Convert.ToInt32(merchant_RefId);

                // The check uses only the links loaded in BeforeExecute, not the inserts queued
                // earlier in this loop.
                if (!existingTerminalMerchants.Any(tm => tm.MerchantRefId == merchantRefId))
                {
                    TerminalMerchant terminalMerchant = new TerminalMerchant
                    {
                        MerchantRefId = merchantRefId,
                        NodeId = requestParameter.Terminal.NodeId,
                        IsPrimary = requestParameter.PrimaryMerchantRefId == merchantRefId
                    };
                    if (merchantBranchesMapping.ContainsKey(merchant_RefId))
                    {
                        terminalMerchant.MerchantBranchId = merchantBranchesMapping[merchant_RefId];
                    }
                    CurrentUow.TerminalMerchant.Insert(mapper.Map<EntityDBHelper.TerminalMerchant>(terminalMerchant));
                }
                else
                {
                    TerminalMerchant tm = existingTerminalMerchants.FirstOrDefault(m => m.MerchantRefId == merchantRefId);
                    if (merchantBranchesMapping.ContainsKey(merchant_RefId))
                    {
                        tm.MerchantBranchId = merchantBranchesMapping[merchant_RefId];
                    }
                    else
                    {
                        tm.MerchantBranchId = null;
                    }
                    tm.IsPrimary = merchantRefId == requestParameter.PrimaryMerchantRefId;
                    CurrentUow.TerminalMerchant.Update(mapper.Map<EntityDBHelper.TerminalMerchant>(tm));
                }
            }
            // The removal pass compares each stored MerchantRefId, as text, with the allowed
            // entries exactly, and deletes the link by its Id.
            foreach (var tm in existingTerminalMerchants)
            {
                var refMerchantId = tm.MerchantRefId;
                string strMerchantId = refMerchantId.ToString();
                if (!requestParameter.AllowedMerchants.Any(m => m == strMerchantId))
                {
                    CurrentUow.TerminalMerchant.Delete(tm.Id);
                }
            }
        }

        /// <summary>
        /// Unregisters the terminal's wallet at PWMS with a signed UnRegisterMerchant request. On
        /// success the wallet account is marked deleted and detached from terminalObj; otherwise it
        /// throws. It returns true whenever it returns.
        /// </summary>
        protected bool UnRegisterTerminalFromTahweel(T requestParameter, WalletAccount existingWalletAccount)
        {
            bool isRegisterTerminalSucceed = true;

            //Check Related Entities Count
            CountEntities entityToCount = CountEntities.TerminalRelativeDigitalQrwithmVisa;
            // When related terminals exist, DigQRNodeId is kept only while wallet or mVisa is
            // still set on terminalObj.
            EntityCount entityToCountResult = CountDBHelper.GetEntityCount(entityToCount, 0, 0, requestParameter.Terminal.NodeId, null, null, null, null, null);
            if (entityToCountResult.Count > 0)
            {
                terminalObj.DigQRNodeId = terminalObj.IsTahweel || terminalObj.IsMVisa ? terminalObj.DigQRNodeId : null;
            }
            //Send Service
            UnRegisterMerchantReq unRegisterMerchantReqObj = new UnRegisterMerchantReq()
            {
                MID = merchantChannel.MerchantIdForSupportServices.ToString(),
                TID = Convert.ToInt64(requestParameter.Terminal.TerminalId),
                Reason = "Deleted from the system",
                ChannelId = CubePwmsChannelId
            };

            // The secure hash covers only MID and ChannelId, composed by SecureHashGenerator and
            // signed with CubePwmsSecretKey. The hashed values must equal the ones sent in the
            // request.
            Dictionary<string, string> parametersDictionary = new Dictionary<string, string>
            {
                { SecureHashKeys.MID.ToString(), unRegisterMerchantReqObj.MID.ToString()},
                { SecureHashKeys.ChannelId.ToString(), unRegisterMerchantReqObj.ChannelId.ToString()}
            };

            string hashComposedData = SecureHashGenerator.ComposeData(parametersDictionary);
            unRegisterMerchantReqObj.SecureHash = SecureHash.GenerateSecureHash(hashComposedData, CubePwmsSecretKey);
            UnRegisterMerchantRes unRegisterMerchantRes = PWMSCommunicator.Instance.SendRequest<UnRegisterMerchantRes>(unRegisterMerchantReqObj, PWMSCommunicatorActions.UnRegisterMerchant);

            //Succeeded
            if (unRegisterMerchantRes.Success)
            {
                // The request's WalletAccountId is kept before terminalObj's is cleared, so the
                // merchant comparison below still has it.
                long? tempWalletAccountId = requestParameter.Terminal.WalletAccountId;
                terminalObj.WalletAccountId = null;
                terminalObj.SuspendTahweel = false;
                // Only the local wallet row is marked deleted; it is not removed. The update is
                // queued and committed by Execute.
                existingWalletAccount.IsDeleted = true;
                //update existing wallet account
                CurrentUow.WalletAccount.Update(mapper.Map<EntityDBHelper.WalletAccount>(existingWalletAccount));

                // The primary merchant also loses its wallet when the account is a parent account,
                // or when the merchant has an aggregator and holds this same wallet id.
                if (existingWalletAccount.IsParent || (primaryMerchant.AggregatorId != null && primaryMerchant.WalletAccountId == tempWalletAccountId))
                {
                    primaryMerchant.WalletAccountId = null;
                    primaryMerchant.IsTahweel = false;
                    isPrimaryMerchantEdit = true;
                }
            }
            //Error
            else
            {
                isRegisterTerminalSucceed = false;
                // The remote message is used when it is not blank; otherwise the fixed
                // DeleteTerminalAtTahweelError text is used.
                string resMsg = string.Empty;
                if (!string.IsNullOrWhiteSpace(unRegisterMerchantRes.Message))
                {
                    resMsg = unRegisterMerchantRes.Message;
                }
                if (string.IsNullOrWhiteSpace(resMsg))
                {
                    resMsg = BusinessExceptionConstants.DeleteTerminalAtTahweelError;
                }
                throw new SOLRANEXBusinessException(resMsg);
            }

            return isRegisterTerminalSucceed;
        }

        /// <summary>
        /// Registers the DigQR terminal's wallet at PWMS. It gathers data from the bank's scheme,
        /// the first terminal user's phone, the merchant channel's wallet account and, for a
        /// merchant with a parent, the parent's wallet. On success the new wallet account is
        /// attached to terminalObj, so Execute's commit writes it; any failure throws.
        /// </summary>
        protected bool RegisterTerminalForTahweel(T requestParameter, R responseParameter)
        {
            bool isRegisterTerminalSucceed = false;
            string errorMsg = string.Empty;

            //TahweelScheme
            long bankId = primaryMerchant.BankId.Value;
            TahweelScheme tahweelScheme = TahweelSchemeDBHelper.GetTahweelSchemeByBankId(bankId);
            decimal terminalId = requestParameter.Terminal.TerminalId;
            string notificationNumber = string.Empty;

            // A terminal user must already exist, and the first one listed supplies the
            // notification phone.
            List<UserProfile> lstAssociatedUsers = UserProfileDBHelper.GetTerminalUserProfiles(requestParameter.Terminal.NodeId);
            if (lstAssociatedUsers != null && lstAssociatedUsers.Any())
            {
                //get notification number from 1st User
                notificationNumber = lstAssociatedUsers.FirstOrDefault().Phone;
            }
            if (!string.IsNullOrWhiteSpace(notificationNumber))
            {
                // Every occurrence of "+2" is removed, so "+20123" becomes "0123". A blank phone
                // stops the registration.
                notificationNumber = notificationNumber.Replace("+2", string.Empty);
            }
            else
            {
                throw new SOLRANEXBusinessException("system unable to find terminal user to get notification number, please create terminal user first");
            }

            string categoryCode = Convert.ToString(merchantChannel.CategoryCodeId);
            decimal merchantLang = Convert.ToDecimal(merchantChannel.Lang);
            decimal merchantLat = Convert.ToDecimal(merchantChannel.Lat);
            string walletParentMerchantId = string.Empty;
            string location = string.Empty;
            string walletMerchantIssuanceId = string.Empty;
            int? issuancePlaceOfficeId = null;
            // Starts as a new wallet account holding the user's phone. The stored channel account
            // below can replace that phone.
            WalletAccount currentWalletAccount = new WalletAccount { MobileNumber = notificationNumber };

            //Get Fields From wallet account
            WalletAccount existingWalletAccount = WalletAccountDBHelper.GetWalletAccountById(merchantChannel.WalletAccountId.GetValueOrDefault());
            // When the merchant channel has a stored wallet account, its identity fields and
            // mobile number are copied. Its MobileNumber replaces the user's phone taken above.
            if (existingWalletAccount != null)
            {
                currentWalletAccount.ParentMsisdn = walletParentMerchantId = existingWalletAccount.MerchantIdTahweel;
                currentWalletAccount.IdentificationNumber = location = existingWalletAccount.IdentificationNumber;
                currentWalletAccount.IssuancePlaceOfficeId = issuancePlaceOfficeId = existingWalletAccount.IssuancePlaceOfficeId;
                currentWalletAccount.GovernorateId = existingWalletAccount.GovernorateId;
                currentWalletAccount.IdentificationType = existingWalletAccount.IdentificationType;
                currentWalletAccount.NationalId = walletMerchantIssuanceId = existingWalletAccount.NationalId;
                currentWalletAccount.MobileNumber = existingWalletAccount.MobileNumber;
            }

            //check primary merchant parent
            if (primaryMerchant.MerchantParentId.HasValue)
            {
                // For a merchant with a parent, the category and coordinates come from
                // primaryMerchant itself. The parent's wallet replaces only the identity values
                // sent in the request, not those kept in currentWalletAccount.
                Merchant merchantParent = MerchantDBHelper.GetMerchant(primaryMerchant.MerchantParentId.Value, false);
                if (merchantParent != null)
                {
                    categoryCode = Convert.ToString(primaryMerchant.CategoryCodeId);
                    merchantLang = Convert.ToDecimal(primaryMerchant.Lang);
                    merchantLat = Convert.ToDecimal(primaryMerchant.Lat);
                    if (merchantParent.WalletAccountId.HasValue)
                    {
                        WalletAccount currentWalletParent = WalletAccountDBHelper.GetWalletAccountById(merchantParent.WalletAccountId.GetValueOrDefault());
                        if (currentWalletParent != null)
                        {
                            location = currentWalletParent.IdentificationNumber;
                            walletMerchantIssuanceId = currentWalletParent.NationalId;
                            walletParentMerchantId = currentWalletParent.MerchantIdTahweel;
                            issuancePlaceOfficeId = currentWalletParent.IssuancePlaceOfficeId;
                        }
                    }
                }
            }


            // MerchantType is always POS. ParentMerchantType is Aggregator when the primary
            // merchant is an aggregator and SubAggregator otherwise. TahweelIsParentMerchant is
            // read from currentWalletAccount.IsParent, which this method never assigns.
            RegisterMerchantReq registerMerchantReqObj = new RegisterMerchantReq()
            {
                MID = merchantChannel.MerchantIdForSupportServices.ToString(),
                Name = merchantChannel.MerchantName,
                Address = merchantChannel.Address1,
                MerchantCategoryCode = categoryCode,
                CoordinatesLatitude = merchantLat,
                CoordinatesLongitude = merchantLang,
                TerminalIDForWallet = Convert.ToInt64(terminalId),
                TahweelSchemeID = tahweelScheme.TahweelSchemeId,
                TahweelBankId = tahweelScheme.TahweelBankId,
                CubeBankId = bankId,
                TahweelIsParentMerchant = currentWalletAccount.IsParent,
                TahweelParentMerchantIdTahweel = walletParentMerchantId,
                IdentificationNumber = location,
                IssuancePlaceOfficeId = issuancePlaceOfficeId,
                NationalId = walletMerchantIssuanceId,
                IdentificationType = currentWalletAccount.IdentificationType,
                MobileNumber = currentWalletAccount.MobileNumber,
                ChannelId = CubePwmsChannelId,
                Suspend = requestParameter.Terminal.SuspendTahweel,
                IsMerchantActive = merchantChannel.IsTerminalsActive,
                TerminalStatus = requestParameter.Terminal.Status,
                MerchantType = (int)TypesEnum.MerchantType.POS,
                ParentMerchantType = primaryMerchant.IsAggregator ? (int)TypesEnum.MerchantType.Aggregator : (int)TypesEnum.MerchantType.SubAggregator,
            };
            // Get City name from cache copy
            if (merchantChannel.StateId.HasValue)
            {
                // The city name is taken from the cached StateList by StateId, and City stays
                // unset when no entry matches.
                var city = Framework.Manager.CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == merchantChannel.StateId.GetValueOrDefault());
                if (city != null)
                {
                    registerMerchantReqObj.City = city.Name;
                }
            }
            // The hash covers mobile number, MID, name, identification number and channel id, in
            // the values actually sent.
            Dictionary<string, string> parametersDictionary = new Dictionary<string, string>
                {
                    { SecureHashKeys.MobileNumber.ToString(), registerMerchantReqObj.MobileNumber},
                    { SecureHashKeys.MID.ToString(), registerMerchantReqObj.MID.ToString()},
                    { SecureHashKeys.MerchantName.ToString(), registerMerchantReqObj.Name},
                    { SecureHashKeys.IdentificationNumber.ToString(), registerMerchantReqObj.IdentificationNumber},
                    { SecureHashKeys.ChannelId.ToString(), registerMerchantReqObj.ChannelId.ToString()}
                };

            string hashComposedData = SecureHashGenerator.ComposeData(parametersDictionary);
            registerMerchantReqObj.SecureHash = SecureHash.GenerateSecureHash(hashComposedData, CubePwmsSecretKey);
            RegisterMerchantRes registerMerchantRes = PWMSCommunicator.Instance.SendRequest<RegisterMerchantRes>(registerMerchantReqObj, PWMSCommunicatorActions.RegisterMerchant);

            // A null or unsuccessful reply throws with the remote message, or with the fixed text
            // when that message is blank.
            if (registerMerchantRes == null || !registerMerchantRes.Success)
            {
                isRegisterTerminalSucceed = false;
                if (registerMerchantRes != null && !string.IsNullOrWhiteSpace(registerMerchantRes.Message))
                {
                    errorMsg = registerMerchantRes.Message;
                }
                if (string.IsNullOrWhiteSpace(errorMsg))
                {
                    errorMsg = "An error occurred while registering Meeza Digital account";
                }
                throw new SOLRANEXBusinessException(errorMsg);
            }
            // The identifier returned by PWMS is stored on the new account. Attaching the account
            // to terminalObj makes Execute's commit save it with the terminal.
            currentWalletAccount.MerchantIdTahweel = registerMerchantRes.MerchantIdTahweel;
            terminalObj.WalletAccount = mapper.Map<EntityDBHelper.WalletAccount>(currentWalletAccount);
            isRegisterTerminalSucceed = true;
            return isRegisterTerminalSucceed;
        }

        /// <summary>
        /// Sends PWMS an UpdateMerchant carrying both the old primary merchant's MID and the
        /// current one's. On success it saves the wallet account's new ParentMsisdn and may change
        /// the primary merchant's IsTahweel. It throws on failure and returns true otherwise.
        /// </summary>
        protected bool UpdateTerminalForTahweel(T requestParameter, TerminalMerchant oldPrimaryTerminalMerchant, WalletAccount existingTerminalWalletAccount, bool isLocalUpdate = false)
        {

            bool isUpdateTerminalSucceed = true;
            string errorMsg = string.Empty;

            string categoryCode = Convert.ToString(merchantChannel.CategoryCodeId);
            decimal merchantLang = Convert.ToDecimal(merchantChannel.Lang);
            decimal merchantLat = Convert.ToDecimal(merchantChannel.Lat);
            string walletParentMerchantId = string.Empty;
            // The merchant channel's wallet account is dereferenced two lines below without a null
            // check. ValidateRequest only requires that WalletAccountId has a value.
            WalletAccount walletAccountParent = WalletAccountDBHelper.GetWalletAccountById(merchantChannel.WalletAccountId.GetValueOrDefault());
            // The old primary merchant is loaded from the stored primary link, and its own channel
            // is fetched to get the MID it is known by at PWMS.
            Merchant oldPrimaryMerchant = MerchantDBHelper.GetMerchant((long)oldPrimaryTerminalMerchant.MerchantRefId, false);
            Framework.Core.FetchMerchantChannel fetchMerchantChannelOp = new Framework.Core.FetchMerchantChannel();
            var oldPrimaryChannel = fetchMerchantChannelOp.ExecuteOperation(new Common.Message.Framework.core.FetchMerchantChannelReq { Merchant = oldPrimaryMerchant });

            // ParentMsisdn defaults to the channel wallet's identifier, and the merchant-parent
            // branch below can replace it.
            existingTerminalWalletAccount.ParentMsisdn = walletParentMerchantId = walletAccountParent.MerchantIdTahweel;
            // For a merchant with a parent, category and coordinates come from the parent
            // merchant. The parent's wallet identifier, when found, becomes ParentMsisdn.
            if (primaryMerchant != null && primaryMerchant.MerchantParentId != null)
            {
                Merchant merchantParent = MerchantDBHelper.GetMerchant((long)primaryMerchant.MerchantParentId.GetValueOrDefault(), false);
                if (merchantParent != null)
                {
                    categoryCode = Convert.ToString(merchantParent.CategoryCodeId);
                    merchantLang = Convert.ToDecimal(merchantParent.Lang);
                    merchantLat = Convert.ToDecimal(merchantParent.Lat);
                    if (merchantParent.WalletAccountId.HasValue)
                    {
                        WalletAccount currentWalletParent = WalletAccountDBHelper.GetWalletAccountById(merchantParent.WalletAccountId.GetValueOrDefault());
                        if (currentWalletParent != null)
                        {
                            existingTerminalWalletAccount.ParentMsisdn = walletParentMerchantId = currentWalletParent.MerchantIdTahweel;
                        }
                    }
                }
            }

            UpdateMerchantReq updateMerchantReqObj = new UpdateMerchantReq()
            {
                MID = Convert.ToDecimal(oldPrimaryChannel.MerchantIdForSupportServices).ToString("0"),
                NewMID = Convert.ToDecimal(merchantChannel.MerchantIdForSupportServices).ToString("0"),
                Name = merchantChannel.MerchantName,
                Address = merchantChannel.Address1,
                MerchantCategoryCode = categoryCode,
                CoordinatesLatitude = merchantLat,
                CoordinatesLongitude = merchantLang,
                TerminalIDForWallet = Convert.ToInt64(requestParameter.Terminal.TerminalId),
                ParentMsisdn = walletParentMerchantId,
                IsLocalUpdate = isLocalUpdate,
                ChannelId = CubePwmsChannelId,
                Suspend = requestParameter.Terminal.SuspendTahweel,
                IsMerchantActive = merchantChannel.IsTerminalsActive,
                TerminalStatus = requestParameter.Terminal.Status,
                MerchantType = (int)TypesEnum.MerchantType.POS,
                ParentMerchantType = primaryMerchant.IsAggregator ? (int)TypesEnum.MerchantType.Aggregator : (int)TypesEnum.MerchantType.SubAggregator

            };
            // Get City name from cache copy
            if (merchantChannel.StateId.HasValue)
            {
                // Same city lookup as in RegisterTerminalForTahweel: the cached StateList is
                // searched by StateId, and City stays unset when nothing matches.
                var city = Framework.Manager.CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == merchantChannel.StateId.GetValueOrDefault());
                if (city != null)
                {
                    updateMerchantReqObj.City = city.Name;
                }
            }
            // The hash covers the old MID, the name and the channel id, and must match the values
            // in the request.
            Dictionary<string, string> parametersDictionary = new Dictionary<string, string>
                {
                    { SecureHashKeys.MID.ToString(), updateMerchantReqObj.MID},
                    { SecureHashKeys.MerchantName.ToString(), updateMerchantReqObj.Name},
                    { SecureHashKeys.ChannelId.ToString(), updateMerchantReqObj.ChannelId.ToString()}
                };

            string hashComposedData = SecureHashGenerator.ComposeData(parametersDictionary);
            updateMerchantReqObj.SecureHash = SecureHash.GenerateSecureHash(hashComposedData, CubePwmsSecretKey);
            serviceLogs.AppendLine($"--- Start UpdateMerchant PWMS TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            UpdateMerchantRes updateMerchantRes = PWMSCommunicator.Instance.SendRequest<UpdateMerchantRes>(updateMerchantReqObj, PWMSCommunicatorActions.UpdateMerchant);

            serviceLogs.AppendLine($"--- End UpdateMerchant PWMS TerminalId:{requestParameter.Terminal.TerminalId} - NodeId: {requestParameter.Terminal.NodeId} - Date {DateTime.Now}");

            // A null or unsuccessful reply throws with the remote message, or with the fixed text
            // when that message is blank.
            if (updateMerchantRes == null || !updateMerchantRes.Success)
            {
                isUpdateTerminalSucceed = false;
                if (updateMerchantRes != null && !string.IsNullOrWhiteSpace(updateMerchantRes.Message))
                {
                    errorMsg = updateMerchantRes.Message;
                }
                if (string.IsNullOrWhiteSpace(errorMsg))
                {
                    errorMsg = "An error occurred while updating merchant Meeza Digital account";
                }
                throw new SOLRANEXBusinessException(errorMsg);
            }

            // The wallet account's new ParentMsisdn is queued only after PWMS accepted the update.
            CurrentUow.WalletAccount.Update(mapper.Map<EntityDBHelper.WalletAccount>(existingTerminalWalletAccount));
            // For a parent account, when the channel's wallet is the one on the request terminal
            // and the merchant has a wallet id, the merchant's IsTahweel becomes the opposite of
            // SuspendTahweel and the merchant is queued for saving.
            if (existingTerminalWalletAccount.IsParent == true)
            {
                if (primaryMerchant.WalletAccountId != null &&
                    walletAccountParent.Id == requestParameter.Terminal.WalletAccountId)
                {
                    primaryMerchant.IsTahweel = !requestParameter.Terminal.SuspendTahweel;
                    isPrimaryMerchantEdit = true;
                }
            }
            return isUpdateTerminalSucceed;
        }


    }
}
