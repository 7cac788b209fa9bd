/*
 * Deploys a terminal for a primary merchant as one pipeline operation. FillPipelineData marks the
 * request as a new, update or delete action for auditing, and FillCurrentDataForAudit snapshots
 * the stored terminal. ValidateRequest rejects bad input and loads the primary merchant, its
 * channel data and any inventory item into fields. BeforeExecute clears request fields that do not
 * apply to the terminal type. Execute maps the request onto one entity and, by terminal type,
 * sends it to a helper that inserts it, adds its merchant links and commits the unit of work. The
 * fields ValidateRequest fills are read by Execute and the helpers, so ValidateRequest must run
 * first.
 */
using AutoMapper;
using Common.Constants;
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.MerchantMessages;
using Common.Message.TerminalMessages;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Hangfire;
using Hangfire.States;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.UserManagement;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WebMatrix.WebData;
using Wallet = Common.DbPropertyLayer.WalletAccount;
using WalletModel = SOLRANEX.EntityDBHelper.WalletAccount;

namespace SOLRANEX.TerminalManagement
{
    /// <summary>
    /// An instance holds one request's state across its stages: the loaded merchant, channel and
    /// inventory data, the parsed branch map, the entity being built and a running log buffer. T
    /// and R are constrained to the deploy request and response types.
    /// </summary>
    public class DeployTerminal<T, R> : TransformOperationBase<T, R> where T : DeployTerminalReq, new() where R : DeployTerminalRes, new()
    {
        /// <summary>
        /// Set by ValidateRequest from PrimaryMerchantRefId. Execute reads its MerchantId and
        /// MerchantName for the response, and RegisterTerminalForTahweel reads its bank, parent and
        /// aggregator flag, so it must be loaded before those run.
        /// </summary>
        protected Common.DbPropertyLayer.Merchant PrimaryMerchant;
        /// <summary>
        /// Set by ValidateRequest only for DesktopPOS and MobilePOS terminals. Execute passes it to
        /// AddNewTerminalNode, which marks it deployed and copies its serial number into the
        /// response.
        /// </summary>
        protected Common.DbPropertyLayer.InventoryTerminal InventoryTerminal;
        /// <summary>
        /// Maps a merchant reference id, as text, to a branch id. Execute fills it from the
        /// "merchant-branch" strings in the request, and the helpers use it to set MerchantBranchId
        /// on each terminal-merchant link when the operation is not a background task.
        /// </summary>
        protected Dictionary<string, long> merchantsBranch;
        /// <summary>
        /// Channel data of the primary merchant, fetched in ValidateRequest. It gates the wallet
        /// and mVisa checks and supplies the defaults for the Tahweel registration request.
        /// </summary>
        protected FetchMerchantChannelRes merchantChannel;

        /// <summary>
        /// One buffer per instance that collects start and end markers from every stage. Execute
        /// writes it through LogManager at its end, or in its catch block, so a failed run still
        /// logs the steps it reached.
        /// </summary>
        private StringBuilder serviceLogs = new StringBuilder();

        /// <summary>
        /// Sets the audit and permission metadata for the pipeline. The node id is kept as the
        /// magic field only when it is positive, and the action is chosen from NodeId and
        /// IsDeleted.
        /// </summary>
        public override void FillPipelineData(T requestParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start FillPipelineData TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            IsAllowAudit = true;
            // A positive NodeId means the terminal already exists. It is stored as text, for
            // example "1523". For a new terminal (NodeId 0) the field is null.
            PipelineMagicField = requestParameter.Terminal != null && requestParameter.Terminal.NodeId > 0 ? requestParameter.Terminal.NodeId.ToString() : null;
            PipelineOperation = Common.Constants.PipelineOperations.DEPLOYTERMINAL;
            PermisionForApproved = Common.Constants.PipelineOperations.DEPLOYTERMINAL;

            if (requestParameter.Terminal != null)
            {
                BankIdForAudit = requestParameter.Terminal.BankId;

                // NodeId 10 with IsDeleted false gives UPDATE, and NodeId 10 with IsDeleted true
                // gives DELETE. NodeId 0 always gives NEW, whatever IsDeleted says.
                if (requestParameter.Terminal.NodeId > 0 && !requestParameter.Terminal.IsDeleted)
                {
                    PipelineAction = PipelineActions.UPDATE;
                }
                else if (requestParameter.Terminal.NodeId > 0 && requestParameter.Terminal.IsDeleted)
                {
                    PipelineAction = PipelineActions.DELETE;
                }
                else
                {
                    PipelineAction = PipelineActions.NEW;
                }
            }
            serviceLogs.AppendLine(string.Format("--- End FillPipelineData TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
        }

        /// <summary>
        /// Fill the current data that needed for the audit in the pipeline
        /// if the pipeline action was deleted you must fill the data that will deleted
        /// if the pipeline action was update, reject you must fill the data that will be updated or rejected
        /// </summary>
        public override void FillCurrentDataForAudit(T request)
        {
            // Builds the "before" image used by the audit. The stored terminal, plus its mVisa
            // account if it has one, is used when NodeId points to an existing row. In every case
            // the merchant and branch arrays are set to empty, so they are never part of the audit
            // snapshot.
            serviceLogs.AppendLine(string.Format("--- Start FillCurrentDataForAudit TerminalId:{0} - NodeId: {1} - Date {2}", request.Terminal.TerminalId, request.Terminal.NodeId, DateTime.Now));
            DeployTerminalReq cloneValue = new DeployTerminalReq();
            Common.DbPropertyLayer.Terminal terminal = null;

            if (request.Terminal.NodeId > 0)
            {
                terminal = DBHelper.TerminalDBHelper.GetTerminal(request.Terminal.NodeId);
            }

            // Nothing is stored yet (a new terminal, or a NodeId with no row). An empty Terminal
            // and empty arrays are used instead of null, so the audit compares against blank
            // values.
            if (terminal == null)
            {
                cloneValue.Terminal = new Common.DbPropertyLayer.Terminal();
                cloneValue.TerminalmVisaAccount = null;
                cloneValue.AllowedMerchants = new String[0];
                cloneValue.MerchantsBranch = new string[0];
            }
            else
            {
                cloneValue.Terminal = terminal;
                // The mVisa account is loaded only when the stored terminal references one.
                // Otherwise TerminalmVisaAccount keeps its default.
                if (terminal.mVisaAccountId.HasValue)
                {
                    serviceLogs.AppendLine(string.Format("--- Start GetmVisaAccount TerminalId:{0} - NodeId: {1} - Date {2}", request.Terminal.TerminalId, request.Terminal.NodeId, DateTime.Now));
                    cloneValue.TerminalmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(terminal.mVisaAccountId.Value);
                    serviceLogs.AppendLine(string.Format("--- End GetmVisaAccount TerminalId:{0} - NodeId: {1} - Date {2}", request.Terminal.TerminalId, request.Terminal.NodeId, DateTime.Now));
                }

                cloneValue.AllowedMerchants = new String[0];
                cloneValue.MerchantsBranch = new string[0];
            }

            // The snapshot is created as DeployTerminalReq and then cast to T through object. That
            // cast succeeds only when T is DeployTerminalReq itself at runtime; a T derived from
            // it throws InvalidCastException.
            CurrentDataForAudit = (T)(object)cloneValue;
            serviceLogs.AppendLine(string.Format("--- End FillCurrentDataForAudit TerminalId:{0} - NodeId: {1} - Date {2}", request.Terminal.TerminalId, request.Terminal.NodeId, DateTime.Now));
        }

        /// <summary>
        /// Checks the request in a fixed order and throws a business exception with a user-facing
        /// message at the first failure. As it goes, it fills PrimaryMerchant, merchantChannel and
        /// InventoryTerminal for Execute, so a request that passes leaves those fields ready for
        /// use.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start ValidateRequest TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            if (requestParameter.Terminal == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            // The primary merchant must exist. PrimaryMerchantRefId is cast to long for the
            // lookup, and a null result stops validation before any channel or terminal check
            // runs.
            serviceLogs.AppendLine(string.Format("--- Start GetMerchant TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            //validate the merchants existing 
            PrimaryMerchant = MerchantDBHelper.GetMerchant((long)requestParameter.PrimaryMerchantRefId, false);
            serviceLogs.AppendLine(string.Format("--- End GetMerchant TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            if (PrimaryMerchant == null)
            {
                throw new SOLRANEXBusinessException("Please select primary merchant");
            }

            // TerminalId must be positive. Any value that passes this check also enters the
            // six-digit length check further down.
            if (requestParameter.Terminal.TerminalId <= 0)
            {
                throw new SOLRANEXBusinessException("Terminal ID is not valid");
            }
            serviceLogs.AppendLine(string.Format("--- Start FetchMerchantChannel TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            // Runs the FetchMerchantChannel operation directly, not through this pipeline. Its
            // result carries the merchant's wallet account, mVisa account, channel enable flags,
            // category, coordinates and state used below.
            var tmpFetchMerchantChannel = new FetchMerchantChannel();
            merchantChannel = tmpFetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq()
            {
                Merchant = PrimaryMerchant,
            });
            serviceLogs.AppendLine(string.Format("--- End FetchMerchantChannel TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            // Desktop and mobile POS terminals are deployed from an inventory item, so InventoryId
            // must resolve to a stored inventory terminal.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.DesktopPOS
                || requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.MobilePOS)
            {
                serviceLogs.AppendLine(string.Format("--- Start GetInventoryTerminal TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                InventoryTerminal = DBHelper.InventoryTerminalDBHelper.GetInventoryTerminal(requestParameter.InventoryId);
                serviceLogs.AppendLine(string.Format("--- End GetInventoryTerminal TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                if (InventoryTerminal == null)
                {
                    throw new SOLRANEXBusinessException("Please select terminal serial");
                }
            }

            // A POSM_POS terminal with IsTahweel needs a wallet account on the primary merchant's
            // channel. The mVisa check that follows applies the same rule to the merchant's mVisa
            // account.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS
                && requestParameter.Terminal.IsTahweel)
            {
                if (merchantChannel.WalletAccountId == null)
                {
                    throw new SOLRANEXBusinessException("Primary merchant isn't enabled for Meeza Digital");
                }
            }

            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS
                && requestParameter.Terminal.IsMVisa)
            {
                if (merchantChannel.mVisaAccountId == null)
                    throw new SOLRANEXBusinessException("Primary merchant isn't enabled for mVisa");
            }

            // If the merchant's channel has mVisa turned off (IsmVisa false), a POSM_POS terminal
            // that requests mVisa must be sent already suspended. For example, IsMVisa true with
            // SuspendmVisa false fails. The next block applies the same rule to Tahweel.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS
                && (requestParameter.Terminal.IsMVisa && merchantChannel.IsmVisa == false
                && requestParameter.Terminal.SuspendmVisa == false))
            {
                throw new SOLRANEXBusinessException("Primary merchant has Suspended mVisa , must Suspend Terminal mVisa");
            }

            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS
                && (requestParameter.Terminal.IsTahweel && merchantChannel.IsTahweel == false
                && requestParameter.Terminal.SuspendTahweel == false))
            {
                throw new SOLRANEXBusinessException("Primary merchant has Suspended Meeza Digital , must Suspend terminal Tahweel");
            }

            // Card-based terminal types (desktop, mobile, web) that also take wallet or mVisa
            // payments must point to a digital QR terminal through DigQRNodeId.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.DesktopPOS
                || requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.MobilePOS
                || requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Web)
            {
                if (requestParameter.Terminal.IsTahweel
                    || requestParameter.Terminal.IsMVisa)
                {
                    if (!requestParameter.Terminal.DigQRNodeId.HasValue)
                        throw new SOLRANEXBusinessException("Please select digital QR terminal");
                }
            }

            // At least one of card, Tahweel or mVisa must be enabled. The error text depends on
            // IsPayOnDelivery only to pick between two messages; both cases are rejected.
            if (!requestParameter.Terminal.IsCard
                && !requestParameter.Terminal.IsTahweel
                && !requestParameter.Terminal.IsMVisa)
            {
                if (requestParameter.Terminal.IsPayOnDelivery)
                    throw new SOLRANEXBusinessException("Please choose terminal payment type");
                else
                    throw new SOLRANEXBusinessException("Please choose terminal channel");
            }

            // The length is counted on the decimal text. 12345 has 5 digits and is rejected, while
            // 123456 passes.
            if (requestParameter.Terminal.TerminalId > 0)
            {
                if (requestParameter.Terminal.TerminalId.ToString().Length < 6)
                    throw new SOLRANEXBusinessException("Terminal Id shouldn't be less than 6 digits");
            }

            // The acquirer terminal id must be unique within the bank, but a match on the
            // request's own NodeId is allowed. BankId.Value is read here, so BankId must be set
            // whenever AcquirerTerminalId is given.
            if (!string.IsNullOrWhiteSpace(requestParameter.Terminal.AcquirerTerminalId))
            {
                var acquiredTerminal = TerminalDBHelper.GetTerminalByAcquirerTerminalId(requestParameter.Terminal.AcquirerTerminalId, requestParameter.Terminal.BankId.Value);
                if (acquiredTerminal != null && acquiredTerminal.NodeId != requestParameter.Terminal.NodeId)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminalAquirerId);
                }
            }

            serviceLogs.AppendLine(string.Format("--- Start GetTerminalByTerminalId TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            // Any stored terminal with the same TerminalId rejects the request. Unlike the
            // acquirer check above, this one makes no exception for the request's own NodeId.
            var _terminal = TerminalDBHelper.GetTerminalByTerminalId(requestParameter.Terminal.TerminalId);
            serviceLogs.AppendLine(string.Format("--- End GetTerminalByTerminalId TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            if (_terminal != null)
            {
                throw new SOLRANEXBusinessException(TerminalConstants.TerminalIdAlreadyExist);
            }

            // POSM_POS terminals get a login named after either the phone number, with "+2"
            // removed (for example "+201001234567" becomes "01001234567"), or the TerminalId. The
            // name must not already exist. Other types get a generated name later, in
            // CreateTerminalUser.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS)
            {
                string userName = string.Empty;
                if (requestParameter.RegisterUserByMobile)
                    userName = requestParameter.Phone.Replace("+2", string.Empty);
                else
                    userName = requestParameter.Terminal.TerminalId.ToString();
                if (WebSecurity.UserExists(userName))
                    throw new SOLRANEXBusinessException("The Username is already used before");
            }
        }

        /// <summary>
        /// Clears request fields that do not apply to the terminal type, so the entity mapped in
        /// Execute carries no stale values. It also replaces null merchant arrays with empty ones,
        /// so the helpers can loop over them and read Length without a null check.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start BeforeExecute TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
            // POSM_POS terminals are wallet/mVisa only, so the card flag and QR link are cleared.
            // Every other type loses the suspend flags and the mVisa account id, which only
            // POSM_POS uses.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS)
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

            // Web terminals keep the QR link only while a wallet or mVisa channel is on, and keep
            // the public key and host only while card is on. Non-web types lose all three web
            // fields.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Web)
            {
                if (!requestParameter.Terminal.IsTahweel
                    && !requestParameter.Terminal.IsMVisa)
                    requestParameter.Terminal.DigQRNodeId = null;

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

            // Only desktop and mobile POS keep allowed merchants, a template and an application
            // version; every other type has these cleared. The QR link is also dropped when
            // neither wallet nor mVisa is enabled.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.DesktopPOS
                || requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.MobilePOS)
            {
                if (!requestParameter.Terminal.IsTahweel
                    && !requestParameter.Terminal.IsMVisa)
                    requestParameter.Terminal.DigQRNodeId = null;
            }
            else
            {
                requestParameter.AllowedMerchants = new string[0];
                requestParameter.Terminal.TerminalTemplateId = null;
                requestParameter.Terminal.ApplicationVersionId = null;
            }
            // These defaults run after the type-specific resets. That matters because
            // AddNewTerminalNode loops over AllowedMerchants and the helpers read
            // MerchantsBranch.Length.
            if (requestParameter.AllowedMerchants == null)
            {
                requestParameter.AllowedMerchants = new string[0];
            }
            if (requestParameter.MerchantsBranch == null)
            {
                requestParameter.MerchantsBranch = new string[0];
            }
            serviceLogs.AppendLine(string.Format("--- End BeforeExecute TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
        }

        /// <summary>
        /// Builds terminalObj from the request and hands it to the helper for the terminal type. It
        /// then fills the merchant fields of the response, moves the TerminalId from booked to used
        /// in the cache, and queues an activation audit. Every exception is logged with the
        /// collected trace and then rethrown.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                serviceLogs.AppendLine(string.Format("--- Start Execute TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                string _printParameters = JsonConvert.SerializeObject(requestParameter);
                // Each entry has the form "merchantRef-branchId". For example, "42-7" maps key
                // "42" to branch 7, and "42-9" later in the list is ignored because the key
                // already exists. Entries without '-' are skipped, only the first two parts are
                // used ("5-7-9" gives 7), and a non-numeric branch part throws FormatException.
                // Background tasks skip this parsing.
                merchantsBranch = new Dictionary<string, long>();
                if (!IsBackgroundTask && requestParameter.MerchantsBranch != null && requestParameter.MerchantsBranch.Any())
                {
                    foreach (var branch in requestParameter.MerchantsBranch)
                    {
                        if (!string.IsNullOrWhiteSpace(branch))
                        {
                            var branchArray = branch.Split(new char[] { '-' });
                            if (branchArray.Length > 1)
                            {
                                if (!merchantsBranch.ContainsKey(branchArray[0]))
                                    merchantsBranch.Add(branchArray[0], Convert.ToInt64(branchArray[1]));
                            }
                        }
                    }
                }

                // AutoMapper copies the request's terminal into the entity that every helper
                // inserts. The deploy time and the IsUpdated flag are set here so all terminal
                // types get them.
                terminalObj = mapper.Map<EntityDBHelper.Terminal>(requestParameter.Terminal);
                terminalObj.DeployDate = DateTime.Now;
                terminalObj.IsUpdated = true;

                // Desktop and mobile POS add an inventory-backed node, and the serial number is
                // read from the inventory item afterwards. Both they and POSM_POS also get a
                // terminal user; web terminals do not.
                if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.DesktopPOS
                    || requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.MobilePOS)
                {
                    serviceLogs.AppendLine(string.Format("--- Start AddNewTerminalNode TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    responseParameter.NodeId = AddNewTerminalNode(InventoryTerminal, requestParameter, responseParameter);
                    serviceLogs.AppendLine(string.Format("--- End AddNewTerminalNode TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    responseParameter.SerialNumber = InventoryTerminal.SerialNumber;
                    serviceLogs.AppendLine(string.Format("--- Start CreateTerminalUser TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    CreateTerminalUser(requestParameter, responseParameter);
                    serviceLogs.AppendLine(string.Format("--- End CreateTerminalUser TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                }
                else if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.Web)
                {
                    serviceLogs.AppendLine(string.Format("--- Start AddWebTerminal TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    AddWebTerminal(requestParameter, responseParameter, PrimaryMerchant);
                    serviceLogs.AppendLine(string.Format("--- End AddWebTerminal TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    serviceLogs.AppendLine(string.Format("--- Start GetHost TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    // A missing WT_HostRefId becomes 0 through GetValueOrDefault. HostName is
                    // filled only when a host row is found.
                    var host = DBHelper.HostsDBHelper.GetHost((long)requestParameter.Terminal.WT_HostRefId.GetValueOrDefault());
                    serviceLogs.AppendLine(string.Format("--- End GetHost TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    if (host != null)
                        responseParameter.HostName = host.HostName;
                }
                else if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS)
                {
                    serviceLogs.AppendLine(string.Format("--- Start AddDigitalQrTerminal TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    AddDigitalQrTerminal(requestParameter, responseParameter, PrimaryMerchant);
                    serviceLogs.AppendLine(string.Format("--- End AddDigitalQrTerminal TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    serviceLogs.AppendLine(string.Format("--- Start CreateTerminalUser TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    CreateTerminalUser(requestParameter, responseParameter);
                    serviceLogs.AppendLine(string.Format("--- End CreateTerminalUser TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                }
                else if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS_VPOS)
                {
                    // VPOS terminals are created only when the configured environment name equals
                    // UAT. In any other environment this branch adds no terminal, but the merchant
                    // fields, cache updates and audit below still run.
                    if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName.Equals(Common.Constants.EnvironmentName.UAT.ToString()))
                    {
                        responseParameter.NodeId = AddVPOSNewTerminalNode(requestParameter, responseParameter);
                        serviceLogs.AppendLine(string.Format("--- Start CreateTerminalUser TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                        CreateTerminalUser(requestParameter, responseParameter);
                        serviceLogs.AppendLine(string.Format("--- End CreateTerminalUser TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                    }
                }
                responseParameter.PrimaryMerchantId = PrimaryMerchant.MerchantId;
                responseParameter.PrimaryMerchantName = PrimaryMerchant.MerchantName;

                // The TerminalId leaves the booked set and enters the used set in the cache. Other
                // code can then treat it as taken without a database lookup.
                CacheManager.Instance.DeleteBookedTerminalId(requestParameter.Terminal.TerminalId);
                CacheManager.Instance.AddNewTerminalId(requestParameter.Terminal.TerminalId);

                serviceLogs.AppendLine(string.Format("--- Start TerminalSaveAudit TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                // Hangfire evaluates the job's arguments when the job is queued and serializes
                // them. AuditDate and NodeId therefore hold their values from this moment, and the
                // audit row is written later by a worker.
                BackgroundJob.Enqueue(() => TerminalActivationAuditDBHelper.SaveAudit(new Common.DbPropertyLayer.TerminalActivationAudit()
                {
                    AuditDate = DateTime.Now,
                    IsActive = true,
                    NodeId = responseParameter.NodeId
                }));
                serviceLogs.AppendLine(string.Format("--- Start TerminalSaveAudit TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                serviceLogs.AppendLine(string.Format("--- End Execute TerminalId:{0} - NodeId: {1} - Date {2}", requestParameter.Terminal.TerminalId, requestParameter.Terminal.NodeId, DateTime.Now));
                // The trace is written only here or in the catch block. A failure in an earlier
                // stage is thrown before Execute runs, so its markers stay in the buffer.
                LogManager.LogMessage(serviceLogs, "DeployTerminal");
            }
            catch (Exception ex)
            {
                // The exception message is added to the trace and the whole buffer is logged
                // before the exception is thrown again to the pipeline.
                serviceLogs.AppendLine(string.Format("--- Exception:{0} - Date {1}", ex.Message, DateTime.Now));
                LogManager.LogMessage(serviceLogs, "DeployTerminal");
                throw ex;
            }
        }

        /// <summary>
        /// Saves a web terminal with only its primary merchant link. The link is added to
        /// terminalObj.TerminalMerchants after Insert, so it is saved together with the terminal
        /// when Commit runs.
        /// </summary>
        protected void AddWebTerminal(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant parentMerchant)
        {
            // The link below takes its NodeId from the request. For a new terminal it is tied to
            // the terminal through the navigation collection, not through that value.
            CurrentUow.Terminal.Insert(terminalObj);

            var primaryMerchant = new Common.DbPropertyLayer.TerminalMerchant()
            {
                MerchantRefId = requestParameter.PrimaryMerchantRefId,
                NodeId = requestParameter.Terminal.NodeId,
                IsPrimary = true
            };

            // In foreground runs the branch comes from the parsed map; for example, primary ref 42
            // with map entry "42" gives branch 7. Background runs use the first MerchantsBranch
            // entry as a plain number instead.
            if (!IsBackgroundTask)
            {
                if (merchantsBranch.ContainsKey(requestParameter.PrimaryMerchantRefId.ToString()))
                {
                    var branchId = merchantsBranch[requestParameter.PrimaryMerchantRefId.ToString()];
                    primaryMerchant.MerchantBranchId = branchId;
                }
            }
            else
            {
                // Convert.ToInt32 parses the whole string here, so background entries must be bare
                // numbers such as "7" and not "42-7".
                if (requestParameter.MerchantsBranch.Length > 0)
                    primaryMerchant.MerchantBranchId = Convert.ToInt32(requestParameter.MerchantsBranch[0]);
            }
            terminalObj.TerminalMerchants.Add(mapper.Map<TerminalMerchant>(primaryMerchant));

            // The commit is awaited synchronously. NodeId is read afterwards so the response and
            // the request carry the saved node id.
            CurrentUow.Commit().Wait();
            responseParameter.NodeId = requestParameter.Terminal.NodeId = terminalObj.NodeId;
        }

        /// <summary>
        /// Saves a POSM_POS terminal. Outside UAT it first registers a Tahweel account with the
        /// external service when IsTahweel is set. When IsMVisa is set it allocates an mVisa
        /// account id; otherwise the mVisa fields are cleared. It then adds the primary merchant
        /// link, inserts the terminal, binds the mVisa account to the terminal and merchant, and
        /// commits everything once.
        /// </summary>
        protected void AddDigitalQrTerminal(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant parentMerchant)
        {
            var _primaryID = requestParameter.PrimaryMerchantRefId;

            // In UAT the external registration is skipped, so terminalObj gets no WalletAccount
            // from this method even though IsTahweel stays true.
            if (terminalObj.IsTahweel)
            {
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName != EnvironmentName.UAT.ToString())
                {
                    serviceLogs.AppendLine(string.Format("--- Start RegisterTerminalForTahweel TerminalId:{0} - NodeId: {1} - Date {2}", terminalObj.TerminalID, terminalObj.NodeId, DateTime.Now));
                    RegisterTerminalForTahweel(requestParameter, responseParameter, parentMerchant);
                    serviceLogs.AppendLine(string.Format("--- End RegisterTerminalForTahweel TerminalId:{0} - NodeId: {1} - Date {2}", terminalObj.TerminalID, terminalObj.NodeId, DateTime.Now));
                }
            }

            if (terminalObj.IsMVisa)
            {
                var mvisaapp = new MVisaBinMerchant()
                {
                    AllowAnonymous = true
                };

                // MVisaBinMerchant runs as a separate anonymous operation with IsMerchant false.
                // Its NewId is the account id the terminal will reference.
                var mvisamerchant = mvisaapp.ExecuteOperation(new MVisaBinMerchantReq()
                {
                    BankId = (long)terminalObj.BankId,
                    IsMerchant = false,
                    MerchantRefId = (int)_primaryID
                });

                // A missing or non-positive id means no account could be allocated. The whole
                // deployment is aborted before anything is inserted.
                if (!mvisamerchant.NewId.HasValue || mvisamerchant.NewId.Value <= 0)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.NoAvailableMVisaDataExceedRange);
                }
                terminalObj.mVisaAccountId = mvisamerchant.NewId;
            }
            else
            {
                // These resets keep a terminal without mVisa from carrying a leftover account id
                // or suspend flag from the request.
                terminalObj.IsMVisa = false;
                terminalObj.mVisaAccountId = null;
                terminalObj.SuspendmVisa = false;
            }


            // SuspendTahweel has meaning only with Tahweel enabled, so it is forced to false
            // otherwise.
            if (!terminalObj.IsTahweel)
            {
                terminalObj.SuspendTahweel = false;
            }

            var primaryMerchant = new Common.DbPropertyLayer.TerminalMerchant()
            {
                MerchantRefId = (int)_primaryID,
                NodeId = terminalObj.NodeId,
                IsPrimary = true
            };

            if (!IsBackgroundTask)
            {
                if (merchantsBranch.ContainsKey(requestParameter.PrimaryMerchantRefId.ToString()))
                {
                    var branchId = merchantsBranch[requestParameter.PrimaryMerchantRefId.ToString()];
                    primaryMerchant.MerchantBranchId = branchId;
                }
            }
            else
            {
                if (requestParameter.MerchantsBranch.Length > 0)
                    primaryMerchant.MerchantBranchId = Convert.ToInt32(requestParameter.MerchantsBranch[0]);
            }
            terminalObj.TerminalMerchants.Add(mapper.Map<TerminalMerchant>(primaryMerchant));

            // The insert happens after the links and the wallet account are attached, so all of
            // them are saved by the single Commit below.
            CurrentUow.Terminal.Insert(terminalObj);

            if (terminalObj.IsMVisa)
            {
                // The allocated account is bound to this merchant and terminal and marked
                // permanent (IsTemp false). Its merchant account and account ids are returned only
                // when the row is found.
                var visaAccount = CurrentUow.mVisaAccount.GetFirstOrDefault(s => s.Id == terminalObj.mVisaAccountId);
                if (visaAccount != null)
                {
                    visaAccount.MerchantRefId = (int)_primaryID;
                    visaAccount.TerminalNodeId = terminalObj.NodeId;
                    visaAccount.IsTemp = false;
                    CurrentUow.mVisaAccount.Update(visaAccount);
                }

                if (visaAccount != null)
                {
                    responseParameter.MVisaMerchantAccountId = visaAccount.MerchantAccountId;
                    responseParameter.MVisaAccountId = visaAccount.AccountId;
                }
            }

            // One awaited commit saves the terminal, its links, any wallet account and the mVisa
            // account update. NodeId is read after it.
            CurrentUow.Commit().Wait();

            responseParameter.NodeId = terminalObj.NodeId;
        }

        /// <summary>
        /// Registers the terminal as a merchant with the external PWMS service. Defaults come from
        /// merchantChannel; identity data comes from the primary merchant's wallet and is
        /// overridden by the parent merchant's data when the merchant has a parent. On success the
        /// returned merchant id is put on a new wallet account attached to terminalObj; on failure
        /// a business exception is thrown.
        /// </summary>
        protected void RegisterTerminalForTahweel(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant parentMerchant)
        {
            var _primaryID = requestParameter.PrimaryMerchantRefId;
            var _message = string.Empty;

            // A Tahweel scheme row must exist for the merchant's bank. Its scheme and bank ids are
            // read without a null check when the request is built.
            var mTahweelScheme = CurrentUow.TahweelScheme.GetFirstOrDefault(s => s.CubeBankId == parentMerchant.BankId);
            decimal terminalId = terminalObj.TerminalID;
            // Start values for category code and coordinates come from the merchant channel. They
            // are replaced by the parent merchant's values when a parent is found.
            var merchantCategoryCode = Convert.ToString(merchantChannel.CategoryCodeId);
            var coordinatesLongitude = Convert.ToDecimal(merchantChannel.Lang);
            var coordinatesLatitude = Convert.ToDecimal(merchantChannel.Lat);
            var nationalId = string.Empty;
            var idNumber = string.Empty;
            var parentMsisdn = string.Empty;
            int? idPlaceOfficeId = null;

            // The new wallet starts with the request phone with "+2" removed. If the primary
            // merchant has a wallet, that wallet's mobile number replaces it.
            var merchantWallet = new Wallet()
            {
                MobileNumber = requestParameter.Phone.Replace("+2", string.Empty)
            };

            // Copies the identity fields of the primary merchant's wallet. Its MerchantIdTahweel
            // becomes the parent msisdn sent to the service.
            var primaryMerchantWallet = CurrentUow.WalletAccount.GetFirstOrDefault(s => s.Id == merchantChannel.WalletAccountId);
            if (primaryMerchantWallet != null)
            {
                merchantWallet.ParentMsisdn = primaryMerchantWallet.MerchantIdTahweel;
                merchantWallet.IdentificationNumber = idNumber = primaryMerchantWallet.IdentificationNumber;
                merchantWallet.IdentificationType = primaryMerchantWallet.IdentificationType;
                merchantWallet.NationalId = nationalId = primaryMerchantWallet.NationalId;
                merchantWallet.MobileNumber = primaryMerchantWallet.MobileNumber;
                merchantWallet.IssuancePlaceOfficeId = primaryMerchantWallet.IssuancePlaceOfficeId;
                parentMsisdn = merchantWallet.ParentMsisdn;
                merchantWallet.GovernorateId = primaryMerchantWallet.GovernorateId;
                merchantWallet.IssuancePlaceOfficeId = idPlaceOfficeId = primaryMerchantWallet.IssuancePlaceOfficeId;
            }

            // When the merchant has a parent, the parent's category, coordinates and wallet
            // identity replace the local values. The new wallet object keeps the primary wallet's
            // fields, so the request's IdentificationType and MobileNumber still come from the
            // primary wallet.
            if (parentMerchant.MerchantParentId.HasValue)
            {
                var merchantParent = CurrentUow.Merchant.GetFirstOrDefault(s => s.MerchantRefID == parentMerchant.MerchantParentId);
                if (merchantParent != null)
                {
                    merchantCategoryCode = Convert.ToString(merchantParent.CategoryCodeID);
                    coordinatesLongitude = Convert.ToDecimal(merchantParent.Lang);
                    coordinatesLatitude = Convert.ToDecimal(merchantParent.Lat);

                    if (merchantParent.WalletAccountId.HasValue)
                    {
                        var parentMerchantWalletAccount = CurrentUow.WalletAccount.GetFirstOrDefault(s => s.Id == merchantParent.WalletAccountId);
                        if (parentMerchantWalletAccount != null)
                        {
                            idNumber = parentMerchantWalletAccount.IdentificationNumber;
                            nationalId = parentMerchantWalletAccount.NationalId;
                            parentMsisdn = parentMerchantWalletAccount.MerchantIdTahweel;
                            idPlaceOfficeId = parentMerchantWalletAccount.IssuancePlaceOfficeId;
                        }
                    }
                }
            }

            // Values are fixed at the moment of the call. Suspend and TerminalStatus come from
            // terminalObj as mapped in Execute, and ParentMerchantType depends only on whether the
            // primary merchant is an aggregator.
            var tahweelRequest = new RegisterMerchantReq()
            {
                MID = merchantChannel.MerchantIdForSupportServices.ToString(),
                Name = merchantChannel.MerchantName,
                Address = merchantChannel.Address1,
                MerchantCategoryCode = merchantCategoryCode,
                CoordinatesLatitude = coordinatesLatitude,
                CoordinatesLongitude = coordinatesLongitude,
                TerminalIDForWallet = Convert.ToInt64(terminalId),
                TahweelSchemeID = mTahweelScheme.TahweelSchemeId,
                TahweelBankId = mTahweelScheme.TahweelBankId,
                CubeBankId = (long)parentMerchant.BankId,
                TahweelIsParentMerchant = merchantWallet.IsParent,
                TahweelParentMerchantIdTahweel = parentMsisdn,
                IssuancePlaceOfficeId = idPlaceOfficeId,
                IdentificationNumber = idNumber,
                NationalId = nationalId,
                IdentificationType = merchantWallet.IdentificationType,
                MobileNumber = merchantWallet.MobileNumber,
                ChannelId = CubePwmsChannelId,
                Suspend = terminalObj.SuspendTahweel,
                IsMerchantActive = merchantChannel.IsTerminalsActive,
                TerminalStatus = terminalObj.Status,
                MerchantType = 5,
                ParentMerchantType = parentMerchant.IsAggregator ? 4 : 1
            };

            // City is sent only when the channel's state id matches an entry in the cached state
            // list; otherwise it is left unset.
            if (merchantChannel.StateId.HasValue)
            {
                var merchantState = Framework.Manager.CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == merchantChannel.StateId.GetValueOrDefault());
                if (merchantState != null)
                {
                    tahweelRequest.City = merchantState.Name;
                }
            }

            // Each key gets the value written next to it: mobile number, MID, name, identification
            // number and channel id. The composed string is hashed with the configured PWMS secret
            // key.
            var secureDic = new Dictionary<string, string>();
            secureDic.Add(SecureHashKeys.MobileNumber.ToString(), tahweelRequest.MobileNumber);
            secureDic.Add(SecureHashKeys.UserName.ToString(), tahweelRequest.MID);
            secureDic.Add(SecureHashKeys.Msisdn.ToString(), tahweelRequest.Name);
            secureDic.Add(SecureHashKeys.PINCode.ToString(), tahweelRequest.IdentificationNumber);
            secureDic.Add(SecureHashKeys.ChannelId.ToString(), tahweelRequest.ChannelId.ToString());

            var _asd = SOLRANEX.Utilities.SecureHashGenerator.ComposeData(secureDic);

            tahweelRequest.SecureHash = SecureHash.GenerateSecureHash(_asd, CubePwmsSecretKey);
            var tahweelResponse = PWMSCommunicator.Instance.SendRequest<RegisterMerchantRes>(tahweelRequest, Common.Constants.PWMSCommunicatorActions.PWMS_registerMerchant, Common.Constants.CUBELang.EN);
            // A null response and an unsuccessful response are handled the same way. The service's
            // message is used when it is present; otherwise a fixed message is used.
            if (tahweelResponse == null || !tahweelResponse.Success)
            {
                _message = string.Empty;
                if (tahweelResponse != null && !string.IsNullOrWhiteSpace(tahweelResponse.Message))
                    _message = tahweelResponse.Message;

                if (string.IsNullOrWhiteSpace(_message))
                    _message = "An error occurred while registering Meeza Digital account";

                throw new SOLRANEXBusinessException(_message);
            }
            // The returned merchant id goes both to the response and to the wallet. The wallet is
            // mapped onto terminalObj and saved by the commit in AddDigitalQrTerminal.
            merchantWallet.MerchantIdTahweel = tahweelResponse.MerchantIdTahweel;
            responseParameter.MerchantIdTahweel = tahweelResponse.MerchantIdTahweel;

            terminalObj.WalletAccount = mapper.Map<WalletModel>(merchantWallet);
            // The flag is static, so it is shared by every instance and thread. It is set to true
            // here and never set back to false in this class.
            isTahweelRegistar = true;
        }

        /// <summary>
        /// Builds a desktop or mobile POS node. It clones the template's configuration profile,
        /// marks the inventory item deployed, links the primary and allowed merchants, records the
        /// template and an inventory history row, and exports the configuration with its hashes
        /// into the response. Everything is saved in one commit, and the method returns the saved
        /// NodeId.
        /// </summary>
        protected int AddNewTerminalNode(Common.DbPropertyLayer.InventoryTerminal invTerminal, T requestParameter, R responseParameter)
        {
            // A null TerminalTemplateId is looked up as template 0. When no template is found, no
            // profile is cloned, no template row is added and no configuration is exported.
            var templateTerminal = DBHelper.TerminalTemplateDBHelper.GetTerminalTemplate((long)terminalObj.TerminalTemplateId.GetValueOrDefault());

            if (templateTerminal != null)
            {
                var configurationId = DBHelper.ConfigurationProfilesDBHelper.CloneConfigurationProfile(templateTerminal.ConfigurationProfile_Id);
                terminalObj.ConfigurationProfile_Id = configurationId;
            }

            // The inventory item is updated in memory and added to the terminal's inventory
            // collection, so the change is saved together with the terminal.
            invTerminal.TerminalNodeId = terminalObj.NodeId;
            invTerminal.StatusId = 2;
            invTerminal.DeployDate = DateTime.Now;
            terminalObj.InventoryItems_InventoryTerminal.Add(mapper.Map<EntityDBHelper.InventoryItems_InventoryTerminal>(invTerminal));
            var primaryMerchant = new Common.DbPropertyLayer.TerminalMerchant
            {
                IsPrimary = true,
                MerchantRefId = requestParameter.PrimaryMerchantRefId,
                NodeId = terminalObj.NodeId
            };
            if (!IsBackgroundTask)
            {
                if (merchantsBranch.ContainsKey(requestParameter.PrimaryMerchantRefId.ToString()))
                {
                    var branchId = merchantsBranch[requestParameter.PrimaryMerchantRefId.ToString()];
                    primaryMerchant.MerchantBranchId = branchId;
                }
            }
            else
            {
                if (requestParameter.MerchantsBranch.Length > 0)
                    primaryMerchant.MerchantBranchId = Convert.ToInt32(requestParameter.MerchantsBranch[0]);
            }
            terminalObj.TerminalMerchants.Add(mapper.Map<TerminalMerchant>(primaryMerchant));

            // Each allowed merchant string is parsed with Convert.ToInt32, so a non-numeric entry
            // throws FormatException. Its branch is looked up by the raw string, so "42" matches
            // map key "42".
            foreach (var merchantId in requestParameter.AllowedMerchants)
            {
                var _tID = Convert.ToInt32(merchantId);

                var terminalmerchant = new Common.DbPropertyLayer.TerminalMerchant
                {
                    MerchantRefId = _tID,
                    NodeId = terminalObj.NodeId
                };

                if (!IsBackgroundTask)
                {
                    if (merchantsBranch.ContainsKey(merchantId))
                    {
                        var branchId = merchantsBranch[merchantId];
                        terminalmerchant.MerchantBranchId = branchId;
                    }
                }
                else
                {
                    // In background runs every allowed merchant gets the same branch, taken from
                    // the first MerchantsBranch entry.
                    if (requestParameter.MerchantsBranch.Length > 0)
                        terminalmerchant.MerchantBranchId = Convert.ToInt32(requestParameter.MerchantsBranch[0]);
                }
                terminalObj.TerminalMerchants.Add(mapper.Map<TerminalMerchant>(terminalmerchant));
            }

            if (templateTerminal != null)
            {
                var templateAssigned = new Common.DbPropertyLayer.TerminalAssignedTemplate()
                {
                    TerminalNodeId = terminalObj.NodeId,
                    TerminalTemplateId = templateTerminal.Id
                };
                terminalObj.TerminalAssignedTemplates.Add(mapper.Map<TerminalAssignedTemplate>(templateAssigned));
            }

            // Insert runs after all collections are filled, so the links, template row and
            // inventory item are saved with the terminal.
            CurrentUow.Terminal.Insert(terminalObj);

            // The history row records the deploy action with the inventory item's new status and
            // the requesting user, and is saved in the same commit.
            var iTM = new Common.DbPropertyLayer.InventoryTerminalHistory();

            iTM.InventoryId = invTerminal.Id;
            iTM.Action = TerminalConstants.TerminalDeployed;
            iTM.ActionDate = DateTime.Now;
            iTM.UserId = requestParameter.UserId;
            iTM.TerminalStatusId = invTerminal.StatusId;

            var itemHistory = mapper.Map<EntityDBHelper.InventoryTerminal_History>(iTM);
            CurrentUow.InventoryTerminal_History.Insert(itemHistory);

            // The exported XML is built from the cloned profile. Its serial-number argument is the
            // primary merchant's MerchantId from the cache, or an empty string when the merchant
            // is not cached.
            if (terminalObj.ConfigurationProfile_Id != null)
            {
                var _merchantCache = CacheManager.Instance.MerchantList.FirstOrDefault(s => s.MerchantRefId == requestParameter.PrimaryMerchantRefId);
                string serialNumber = string.Empty;
                if (_merchantCache != null)
                    serialNumber = Convert.ToString(_merchantCache.MerchantId);

                responseParameter.ConfigurationContent = ConfigurationProfilesDBHelper.ExportConfigurationXML((long)terminalObj.ConfigurationProfile_Id,
                    Convert.ToString(terminalObj.TerminalID), serialNumber);
                if (!string.IsNullOrWhiteSpace(responseParameter.ConfigurationContent))
                {
                    // Two hashes are stored: one over the ASCII bytes of the XML, and one over
                    // those bytes after compression. They are saved on the profile only when the
                    // export returned content and the profile row exists.
                    var configurationItemMD5 = DataUtility.GetHashFromFile(Encoding.ASCII.GetBytes(responseParameter.ConfigurationContent));
                    var compressedConfigurationItemMD5 = DataUtility.GetHashFromFile(DataUtility.Compressdata(Encoding.ASCII.GetBytes(responseParameter.ConfigurationContent)));

                    var configProfile = CurrentUow.ConfigurationProfile.GetFirstOrDefault(s => s.Id == terminalObj.ConfigurationProfile_Id);
                    if (configProfile != null)
                    {
                        configProfile.VersionMD5 = configurationItemMD5;
                        configProfile.CompressedVersionMD5 = compressedConfigurationItemMD5;
                        CurrentUow.ConfigurationProfile.Update(configProfile);
                    }
                }
            }
            // Awaited synchronously. Execute then stores the returned NodeId in the response
            // before CreateTerminalUser runs, so the user is linked to the saved node.
            CurrentUow.Commit().Wait();
            return terminalObj.NodeId;
        }

        /// <summary>
        /// Creates a login for the terminal through the RegisterUser operation with the Terminal
        /// role and a generated six-character password. It does nothing when a profile with that
        /// name exists, even a deleted one, or when CreateTerminalWithoutUser is set.
        /// TerminalUserName is filled only when registration reports success; a failure throws
        /// nothing here.
        /// </summary>
        protected void CreateTerminalUser(T requestParameter, R responseParameter)
        {
            var userName = string.Empty;
            var _password = string.Empty;
            // For POSM_POS with RegisterUserByMobile, UAT removes only "+" ("+201001234567"
            // becomes "201001234567"), while other environments remove "+2" ("01001234567").
            // Without that option the TerminalId is used as the name.
            if (requestParameter.Terminal.TerminalTypeId == (int)TerminalTypes.POSM_POS)
            {
                if (requestParameter.RegisterUserByMobile)
                {
                    if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.UAT.ToString())
                    {
                        userName = requestParameter.Phone.Replace("+", string.Empty);
                    }
                    else
                    {
                        userName = requestParameter.Phone.Replace("+2", string.Empty);
                    }
                }
                else
                    userName = requestParameter.Terminal.TerminalId.ToString();
            }
            else
            {
                // Desktop, mobile and VPOS terminals get a random numeric name within the bank's
                // configured range.
                userName = GetTerminalUserName(requestParameter.Terminal.BankId);
            }
            _password = GeneratePassword.GeneratePasswordWithNotRepeat(6);
            if (UserProfileDBHelper.GetUserProfileWithDeletedByUserName(userName) == null && Common.Constants.Resources.SOLRANEX_App_GlobalResources.CreateTerminalWithoutUser == false)
            {
                var registerUserReq = new RegisterUserReq()
                {
                    BankId = requestParameter.Terminal.BankId,
                    Email = requestParameter.Email,
                    FullName = requestParameter.FullName,
                    Phone = requestParameter.Phone,
                    TerminalNodeId = responseParameter.NodeId,
                    UserName = userName,
                    UserRole = SystemUserType.Terminal.ToString(),
                    Password = _password,
                    NotificationMethod = requestParameter.NotificationMethod
                };
                registerUserReq.CurrentUserId = requestParameter.CurrentUserId;

                RegisterUser tmpRegisterUser = new RegisterUser()
                {
                    AllowAnonymous = true,
                };
                var userRes = tmpRegisterUser.ExecuteOperation(registerUserReq);
                if (userRes.Success == SuccessEnum.Success)
                    responseParameter.TerminalUserName = userName;
            }
        }

        /// <summary>
        /// Saves a VPOS terminal with its primary merchant link and its VPOS configuration. The
        /// configuration is copied from the request, so requestParameter.vposTerminalConfig must be
        /// set. Execute calls this only in UAT.
        /// </summary>
        protected int AddVPOSNewTerminalNode(T requestParameter, R responseParameter)
        {
            CurrentUow.Terminal.Insert(terminalObj);

            var primaryMerchant = new Common.DbPropertyLayer.TerminalMerchant
            {
                IsPrimary = true,
                MerchantRefId = requestParameter.PrimaryMerchantRefId,
                NodeId = terminalObj.NodeId
            };
            if (!IsBackgroundTask)
            {
                if (merchantsBranch.ContainsKey(requestParameter.PrimaryMerchantRefId.ToString()))
                {
                    var branchId = merchantsBranch[requestParameter.PrimaryMerchantRefId.ToString()];
                    primaryMerchant.MerchantBranchId = branchId;
                }
            }
            else
            {
                if (requestParameter.MerchantsBranch.Length > 0)
                    primaryMerchant.MerchantBranchId = Convert.ToInt32(requestParameter.MerchantsBranch[0]);
            }
            terminalObj.TerminalMerchants.Add(mapper.Map<TerminalMerchant>(primaryMerchant));

            // The request configuration is given the terminal's NodeId before it is mapped. The
            // mapped entity is attached to terminalObj, so both are saved by one commit.
            requestParameter.vposTerminalConfig.NodeId = terminalObj.NodeId;
            serviceLogs.AppendLine(string.Format("--- Start SaveVposTerminalConfig TerminalId:{0} - NodeId: {1} - Date {2}", terminalObj.TerminalID, terminalObj.NodeId, DateTime.Now));
            terminalObj.VposTerminalConfig = mapper.Map<VposTerminalConfig>(requestParameter.vposTerminalConfig);
            serviceLogs.AppendLine(string.Format("--- End SaveVposTerminalConfig TerminalId:{0} - NodeId: {1} - Date {2}", terminalObj.TerminalID, terminalObj.NodeId, DateTime.Now));
            CurrentUow.Commit().Wait();
            return terminalObj.NodeId;
        }

        /// <summary>
        /// Picks a random numeric user name in [min, max) from per-bank configuration. Values that
        /// are missing, unparsable or not positive fall back to the module constants. It retries up
        /// to max - min times while the name exists among all profiles, deleted ones included.
        /// </summary>
        protected string GetTerminalUserName(long? bankId)
        {
            // The seed is only the current millisecond (0–999), so two calls in the same
            // millisecond produce the same sequence of candidates.
            Random rand = new Random(DateTime.Now.Millisecond);
            int minValue = 0, maxValue = 0;
            int.TryParse(Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MinTerminalUserIds, bankId), out minValue);
            minValue = minValue > 0 ? minValue : UserModuleConstants.MinUserIds;
            int.TryParse(Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MaxTerminalUserIds, bankId), out maxValue);
            maxValue = maxValue > 0 ? maxValue : UserModuleConstants.MaxUserIds;
            // Random.Next excludes the upper bound. With min 1000 and max 1005, candidates are
            // 1000–1004 and at most 5 retries are allowed. A min above max throws
            // ArgumentOutOfRangeException.
            var newUserName = rand.Next(minValue, maxValue).ToString();
            int allowedRepeatAttemps = maxValue - minValue;
            var existingUser = UserProfileDBHelper.GetUserProfileByUserNameDeletedORNot(newUserName);
            var attempts = 0;
            // The loop stops on the first free name or when the retry budget runs out. In the
            // second case the last candidate is returned even if it is already taken.
            while (existingUser != null && attempts < allowedRepeatAttemps)
            {
                attempts++;
                newUserName = rand.Next(minValue, maxValue).ToString();
                existingUser = UserProfileDBHelper.GetUserProfileByUserNameDeletedORNot(newUserName);
            }
            return newUserName;
        }

        public bool CheckAcquirerTerminalIdCheckExists(string acquirerTerminalId)
        {
            return true;
        }

        /// <summary>
        /// The shared AutoMapper configuration used for every request-to-entity and
        /// entity-to-entity copy in this class.
        /// </summary>
        private readonly IMapper mapper = SOLRANEX.EntityDBHelper.AutoMapperConfig.Mapper;
        /// <summary>
        /// The entity being deployed. It is created once per instance and filled by Execute, then
        /// the type-specific helper inserts it, adds links to it and reads its NodeId after commit.
        /// </summary>
        EntityDBHelper.Terminal terminalObj = new EntityDBHelper.Terminal();
        private static readonly object objDQRTerminalSave = new object();
        private static readonly object objWebTerminalSave = new object();
        private static readonly object objPosmPosTerminalSave = new object();
        /// <summary>
        /// Static, so it is shared across all instances. RegisterTerminalForTahweel sets it after a
        /// successful external registration.
        /// </summary>
        private static bool isTahweelRegistar = false;
    }
}
