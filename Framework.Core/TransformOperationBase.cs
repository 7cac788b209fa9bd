using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SOLRANEX.HostsCommunicatorEngine;
using Framework.Manager;
using Common.DbPropertyLayer;
using System.IO;
using Framework.Interfaces;
using System.Data;
using System.Transactions;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using Common.Constants;
using Common.Exceptions;
using Hangfire;
using System.Web;
using RestSharp;
using Twilio;
using SOLRANEX.Utilities;
using Common.Message;
using Common.Message.ApprovalPipelineMessages;
using System.IO.Compression;
using Common.Message.BankNotificationManagement;
using System.Security.Principal;

using SOLRANEX.EntityDBHelper;
using Merchant = Common.DbPropertyLayer.Merchant;
using Terminal = Common.DbPropertyLayer.Terminal;
using UserProfile = Common.DbPropertyLayer.UserProfile;
using SOLRANEX.Adapters;
using Framework.Definitions;
using System.Drawing;
using Common.Message.MerchantMessages;

namespace Framework.Core
{
    /// <summary>
    /// T and R must have parameterless constructors because ExecuteOperation builds the response
    /// with new R() before any step can fail, so even an early exception still returns a populated
    /// response object.
    /// </summary>
    public abstract class TransformOperationBase<T, R> : SOLRANEXOperationBase<T, R>
       where T : TransformRequestBase, new()
       where R : TransformResponseBase, new()
    {
        /// <summary>
        /// Merchant, terminal and communication log id used by FillAdapterData; they must be
        /// assigned by the subclass before that method is called, as nothing in this class sets
        /// them.
        /// </summary>
        protected Merchant requestMerchant;
        protected Terminal requestTerminal;
        protected long CurrCommunicationLog;

        /// <summary>
        /// Get or set a flag that determines whether authentication is required or the user is anonymous
        /// </summary>
        public virtual bool AllowAnonymous { get; set; }

        /// <summary>
        /// Get or set a flag that determines whether unicode/multi-language is to be checked
        /// </summary>
        public virtual bool IsApplyUnicode
        {
            // Get-only and returns true here; subclasses override it to change what
            // CallGetAndSaveExportFile passes to SaveExportFile for the CSV disclaimer.
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Loaded in ExecuteOperation from request.CurrentUserId; it stays null for anonymous
        /// requests without a user id, which disables the pipeline, approval-permission and audit
        /// branches further on.
        /// </summary>
        public UserProfile profile;

        /// <summary>
        /// Get or set Merchant Object To be Used In case Of SystemMode is On 
        /// </summary>
        public virtual Merchant RequestMerchant { get; set; }

        /// <summary>
        /// Get or set a flag that determines whether BackgroundTask
        /// </summary>
        public virtual bool IsBackgroundTask { get; set; }

        public bool IsContinueExecution { get; set; }

        /// <summary>
        /// Get or set the Request Language
        /// </summary>
        public CUBELang RequestLanguage { get; set; }

        /// <summary>
        /// Get or set a flag that determines whether the Service Requires Pipeline or not
        /// </summary>
        public virtual bool IsAllowPipeline { get; set; }

        /// <summary>
        /// Get or set a flag that determines whether the Service Requires Audit or not
        /// </summary>
        public virtual bool IsAllowAudit { get; set; }

        /// <summary>
        /// Get or set a flag that determines whether the current action will be submitted to the Pipeline or not
        /// </summary>
        public virtual bool IsPipeline { get; set; }

        /// <summary>
        /// Get or set the list of changes submitted to the current operation
        /// </summary>
        public virtual List<DataAudit> DataAuditChangeList { get; set; }

        /// <summary>
        /// Get or set the Bank Identifier which will be inclused in the current audit
        /// </summary>
        public virtual long? BankIdForAudit { get; set; }

        /// <summary>
        /// Get or set a flag that determines whether the Request of the current action will call UPG or not
        /// </summary>
        public virtual bool AllowCallUPG { get; set; }

        /// <summary>
        /// Get or Set Pipeline Operation
        /// </summary>
        public PipelineOperations PipelineOperation { get; set; }

        /// <summary>
        /// Get or Set Pipeline Permision of the approver
        /// </summary>
        public PipelineOperations PermisionForApproved { get; set; }

        /// <summary>
        /// Get or Set Pipeline MagicField
        /// </summary>
        public string PipelineMagicField { get; set; }

        /// <summary>
        /// Get or Set Exported File Name folder
        /// </summary>
        public virtual string ReportFileName { get; set; }
        
        /// <summary>
        /// Get or Set Exported File Name
        /// </summary>
        public string ExportFileName { get; set; }

        /// <summary>
        /// Get or Set Exported file Full Path
        /// </summary>
        public string ExportFileFullPath { get; set; }

        /// <summary>
        /// A new unit of work is assigned on every ExecuteOperation call, after the header,
        /// maintenance and authorization checks, so subclass code should only use it from
        /// ValidateRequest onwards.
        /// </summary>
        protected Uow CurrentUow { get; set; }

        /// <summary>
        /// Only Arabic maps to the Arabic culture constant; every other language value, including
        /// English, falls back to the English culture.
        /// </summary>
        protected CultureInfo GetCulture(CUBELang lang)
        {
            if (lang == CUBELang.Arabic)
            {
                return new CultureInfo(MwServerConstants.ArCulture);
            }
            return new CultureInfo(MwServerConstants.EnCulture);
        }

        /// <summary>
        /// The system is blocked only when the maintenance parameter exists, parses as a boolean
        /// true and IgnoreCheckMaintenanceMode is false; a missing or non-boolean value such as
        /// "yes" is treated as not in maintenance.
        /// </summary>
        protected override void CheckMaintenanceMode()
        {
            var ConfParam = Framework.Manager.SysConfigurationManager.GetMaintenanceMode();

            bool IsSystemInMaintainceMode;
            if (ConfParam != null)
            {
                // bool.TryParse accepts "True"/"false" in any letter case, so a stored value of
                // "TRUE" also puts the system into maintenance mode.
                if (!IgnoreCheckMaintenanceMode && bool.TryParse(ConfParam.ParamValue, out IsSystemInMaintainceMode)
                    && IsSystemInMaintainceMode)
                {
                    throw new SOLRANEXSystemException("System currently in Maintenance mode.");
                }
            }
        }

        /// <summary>
        /// The order of steps matters: authentication and authorization come before the profile is
        /// loaded, validation runs before BeforeExecute, and the audit change list is computed
        /// before the pipeline decision so that ExecuteForPipeline and SaveApprovalPipeline can use
        /// it.
        /// </summary>
        public override R ExecuteOperation(T request)
        {
            R response = new R();

            try
            {
                //## Check if anonymous or authentication is required
                if (!AllowAnonymous)
                {
                    //## Authenticate User
                    CheckedHeader();
                    // The language is forced to English only on the authenticated path; for
                    // anonymous requests RequestLanguage keeps whatever value it already had when
                    // the culture is set below.
                    RequestLanguage = CUBELang.English;
                }

                CheckMaintenanceMode();

                //## Check Authorization
                CheckAuthorizationType(request);

                //## Create Uow
                CurrentUow = new Uow(new RepositoryProvider(new RepositoryFactories()));

                //## Set Request Language
                Thread.CurrentThread.CurrentCulture = GetCulture(RequestLanguage);

                if (!AllowAnonymous)
                {
                    // A missing CurrentUserId becomes user id 0 through GetValueOrDefault, which
                    // is expected to return no profile and so ends in the not-authorized error.
                    profile = SOLRANEX.DBHelper.UserProfileDBHelper.GetUserProfile(request.CurrentUserId.GetValueOrDefault(), false);

                    if (profile == null)
                    {
                        throw new SOLRANEXNotAuthorizedException(UserModuleConstants.UserNotAuthorizes);
                    }

                    if (!IsBackgroundTask)
                    {
                        if (profile.CurrentSessionId == null)
                        {
                            throw new SOLRANEXNotAuthorizedException(UserModuleConstants.SessionTerminated);
                        }

                        // The session id stored on the profile must equal the one in the request;
                        // a login from elsewhere replaces the stored id, so the older session is
                        // rejected here.
                        if (!profile.CurrentSessionId.Equals(request.SessionId))
                        {
                            throw new SOLRANEXNotAuthorizedException(UserModuleConstants.AnotherSessionLogin);
                        }

                        int maxTimeBetweenActivities = 0;
                        // If the timeout parameter is missing or not an integer,
                        // maxTimeBetweenActivities stays 0 and any last-activity time earlier than
                        // now ends the session.
                        int.TryParse(Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LogOutTimeOut), out maxTimeBetweenActivities);

                        if (profile.LastActivityDate != null)
                        {
                            // Example: timeout 20 minutes, last activity 10:00, now 10:25; 10:00
                            // plus 20 is 10:20, which is earlier than 10:25, so the session is
                            // treated as terminated.
                            if (profile.LastActivityDate.GetValueOrDefault().AddMinutes(maxTimeBetweenActivities) < DateTime.Now)
                            {
                                throw new SOLRANEXNotAuthorizedException(UserModuleConstants.SessionTerminated);
                            }
                        }


                        // The last-activity stamp is written by a Hangfire job, not inline, so the
                        // current request still sees the old LastActivityDate; only the user id is
                        // passed, and the job reloads the profile itself.
                        BackgroundJob.Enqueue(() => UpdateUserStatus(profile.UserId));

                    }
                }
                else
                {
                    // Anonymous requests may still name a user; if they do, that user must exist,
                    // but no session or timeout checks are applied.
                    if (request != null && request.CurrentUserId.HasValue)
                    {
                        profile = SOLRANEX.DBHelper.UserProfileDBHelper.GetUserProfile(request.CurrentUserId.GetValueOrDefault(), false);

                        if (profile == null)
                        {
                            throw new SOLRANEXNotAuthorizedException(UserModuleConstants.UserNotAuthorizes);
                        }
                    }

                    // Anonymous requests are checked with CheckHMAC, while authenticated ones are
                    // not.
                    CheckHMAC(request);
                }

                //## Validate Request
                ValidateRequest(request);

                //## Validate Request Parameter
                ValidateRequestParam(request);

                BeforeExecute(request, response);

                FillPipelineData(request);

                // The audit change list is built only when the operation allows pipeline or audit,
                // so DataAuditChangeList may still be null or hold a previous value when neither
                // flag is set.
                if (IsAllowPipeline || IsAllowAudit)
                {
                    //Fill Current Data For Audit
                    FillCurrentDataForAudit(request);
                    // Preparethe Changing list
                    DataAuditChangeList = GetChangingForAudit(request, false, request.CurrentUserBankId);
                }

                // Approval permission is checked only for profiles with a bank; users without a
                // profile or without a bank are always treated as not granted.
                var isPermitionGranted = profile != null && profile.BankId != null ? CheckUserPermisionToApproval(profile) : false;

                // A request is diverted to the approval pipeline only when pipeline is allowed,
                // the user belongs to a bank, the request is authenticated and the user lacks
                // approval access for PermisionForApproved; IsPipeline may also have been set to
                // true earlier through its setter.
                if (IsAllowPipeline && profile != null && profile.BankId != null && !isPermitionGranted && !AllowAnonymous)
                {
                    IsPipeline = true;
                }

                // System mode is validated after the pipeline decision but before either branch
                // runs, so a failure here stops both direct execution and pipeline submission.
                GetSystemMode();

                if (!IsPipeline)
                {
                    // The export file name and its download record are created before Execute, so
                    // Execute and CallGetAndSaveExportFile can rely on ExportFileName and
                    // ExportFileFullPath.
                    FillExportFile(request);

                    // complete execute operation logic in from data
                    // send in a action context of data
                    Execute(request, response);

                    // execute the answer operation logic
                    AfterExecute(request, response);

                    //Update Response For ExportFileProcess
                    UpdateResponeForExportFile(request, response);
                }
                else
                {
                    // Profiles of type UPGUser or Telium skip this block, so for them neither
                    // Execute nor a pipeline save takes place.
                    if (profile == null || (profile.UserType != SystemUserType.UPGUser.ToString()
                        && profile.UserType != SystemUserType.Telium.ToString()))
                    {

                        //Execute For Pipeline
                        ExecuteForPipeline(request, response);

                        //Save Pipeline Data In The Pipeline Table
                        if (DataAuditChangeList != null && DataAuditChangeList.Any() || PipelineAction == PipelineActions.Delete)
                        {

                            // The merchant logo bytes are written to a temporary file before the
                            // request is serialized, so the stored pipeline request carries a file
                            // path instead of the raw image bytes.
                            if ((object)request is SaveMerchantReq && ((object)request as SaveMerchantReq).Merchant.Logo != null)
                            {
                                GetImage(request);
                            }

                            response.PipelineId = SaveApprovalPipeline(request, profile);

                            //Update Result For Pipeline
                            response.IsSubmittedForApproval = true;
                        }
                        else
                        {
                            throw new SOLRANEXBusinessException(MwServerConstants.NoAnyChangeInRequest);
                        }
                    }
                }

                // Only users without approval access are audited here, and always as the maker
                // (isApprover false); the pipeline id is included when a pipeline record was just
                // saved, and is null otherwise.
                if (IsAllowAudit && !isPermitionGranted && profile != null)
                {
                    SaveAuditLogData(request, profile, response.PipelineId, false, PipelineMagicField);
                }
            }
            catch (SOLRANEXNotAuthorizedException axEx)
            {
                // Each catch logs the exception, maps its type to a SuccessEnum value and builds
                // the error ticket from the returned log id; the generic Exception handler is last
                // so the three specific types are matched first.
                var errorLogId = LogManager.LogException(axEx, clientIpAddress: clientIpAddress);
                response.Success = SuccessEnum.AccessException;
                response.Errors = new List<string>() { axEx.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorLogId);
            }
            catch (SOLRANEXBusinessException axEx)
            {
                var errorLogId = LogManager.LogException(axEx, clientIpAddress: clientIpAddress);
                response.Success = SuccessEnum.BusinessException;
                response.Errors = new List<string>() { axEx.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorLogId);
            }
            catch (SOLRANEXSystemException axEx)
            {
                var errorLogId = LogManager.LogException(axEx, clientIpAddress: clientIpAddress);
                response.Success = SuccessEnum.SystemError;
                response.Errors = new List<string>() { axEx.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorLogId);
            }
            catch (Exception ex)
            {
                var errorLogId = LogManager.LogException(ex, clientIpAddress: clientIpAddress);
                response.Success = SuccessEnum.Fail;
                response.Errors = new List<string>() { ex.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorLogId);
            }

            return response;
        }

        /// <summary>
        /// The header is compared only when an HTTP context exists; when ExecuteOperation runs
        /// outside a web request, such as in a background job, this check is skipped.
        /// </summary>
        public void CheckedHeader()
        {
            if (HttpContext.Current != null)
            {
                if (HttpContext.Current?.Request.Headers[KeyAuthConstants.KeyAuth] != KeyAuthConstants.KeyAuthValue)
                {
                    throw new SOLRANEXNotAuthorizedException(UserModuleConstants.UserNotAuthorizes);
                }
            }
        }

        /// <summary>
        /// Example: ReportFileName "Reports" with a CSV export gives ExportFileName "Reports\" plus
        /// 32 upper-case hex digits plus ".csv"; ZIP wins over PDF if both flags are set. This step
        /// expects profile to be loaded, because the download record takes profile.UserId.
        /// </summary>
        public override void FillExportFile(T requestParameter)
        {
            if (requestParameter.IsForExport && !string.IsNullOrWhiteSpace(ReportFileName))
            {
                ExportFileName = Path.Combine(ReportFileName, string.Format("{0}.{1}",
                    Guid.NewGuid().ToString("N").ToUpper(), (requestParameter.IsForZIPExport ? "zip" : requestParameter.IsForPDFExport ? "pdf": "csv")));
                // ExportFileFullPath can stay null when the export base path is not configured or
                // profile is null; the download record is still saved with that value.
                ExportFileFullPath = GetExportFileName(requestParameter.IsForExport, ExportFileName);

                // The record is saved with the folder name from ReportFileName, not the generated
                // file name, and starts as Active; CallGetAndSaveExportFile later matches it by
                // full path and sets it to Inactive.
                SOLRANEX.DBHelper.ExportedFilesDownloadsDBHelper.SaveExportedFilesDownload(new ExportedFilesDownload()
                {
                    ExportFileName = ReportFileName,
                    ExportFileFullPath = ExportFileFullPath,
                    CreateDate = DateTime.Now,
                    UserId = profile.UserId,
                    Status = (int)WhitelistedIPStatus.Active
                });
            }
        }

        /// <summary>
        /// The response gets the relative ExportFileName, not the full path on disk, and only when
        /// the request asked for an export.
        /// </summary>
        public override void UpdateResponeForExportFile(T requestParameter, R responseParameter)
        {
            if (requestParameter.IsForExport)
            {
                responseParameter.ExportFileUrl = ExportFileName;
            }
        }

        /// <summary>
        /// CheckSystemMode comes from the base class; when it is on, the merchant in
        /// RequestMerchant is validated, always with English as the language.
        /// </summary>
        protected void GetSystemMode()
        {
            if (CheckSystemMode)
            {
                ValidateSystemMode(CUBELang.English, RequestMerchant);
            }
        }

        /// <summary>
        /// The optional arguments replace the instance's magic field, change list and bank id only
        /// when they are given, so approver-side callers can audit with data loaded from a pipeline
        /// record while maker-side calls reuse what ExecuteOperation already computed.
        /// </summary>
        protected void SaveAuditLogData(T request, UserProfile currentProfile,
            long? pipeLineId, bool isApprover = true, string magicField = null,
            List<DataAudit> dataAuditChangeList = null, long? bankId = default(long?))
        {
            if (!string.IsNullOrWhiteSpace(magicField))
            {
                PipelineMagicField = magicField;
            }
            if (dataAuditChangeList != null)
            {
                DataAuditChangeList = dataAuditChangeList;
            }
            if (bankId != null)
            {
                BankIdForAudit = bankId;
            }

            // The message constant is chosen from the operation and action pair; an operation not
            // listed here, or a User, Merchant or DisputeResponse action not listed, writes no
            // audit entry at all.
            if (PipelineOperation == PipelineOperations.User)
            {
                if (PipelineAction == PipelineActions.Create)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperations.User.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.UserCreate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Update)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperations.User.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.UserUpdate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Delete)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperations.User.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.UserDelete), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.ChangeStatus)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.UserStatus), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.ResetPassword)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.UserResetPassword), pipeLineId);
                }
            }
            else if (PipelineOperation == PipelineOperations.Merchant)
            {
                if (PipelineAction == PipelineActions.Create)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.MerchantCreate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Update)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.MerchantUpdate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Delete)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.MerchantDelete), pipeLineId);
                }

            }
            else if (PipelineOperation == PipelineOperations.Terminal)
            {
                if (PipelineAction == PipelineActions.Create)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.TerminalCreate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Update)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                             PipeLineActionsConstants.TerminalUpdate), pipeLineId);
                }
                else
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                            PipeLineActionsConstants.TerminalDelete), pipeLineId);
                }

            }
            else if (PipelineOperation == PipelineOperations.DisputeResponse)
            {
                if (PipelineAction == PipelineActions.AcceptDispute || PipelineAction == PipelineActions.RejectDispute)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName,
                        PipeLineActionsConstants.DisputeTransaction), pipeLineId);
                }
            }
        }

        /// <summary>
        /// The format arguments are, in order, the role word "Approver" or "Maker", the user name
        /// and the action constant, so the message template must have placeholders {0} to {2}.
        /// </summary>
        private string ComposeAuditMessage(bool isApprover, string userName, string operation)
        {
            return string.Format(PipeLineActionsConstants.AuditActionMessage, isApprover ? "Approver" : "Maker", userName, operation);
        }

        /// <summary>
        /// Builds an Audit for the user and an AuditactionLog for the action, serializes the
        /// current change list into it, and queues SaveAuditActionData as a background job that
        /// resolves the audit id and stores both.
        /// </summary>
        private void ComposeAuditData(T request, UserProfile currentProfile, string pipeLineOperation, string pipeLineAction, long? pipelineId)
        {
            var audit = new Audit()
            {
                IpAddress = request.RequestIp,
                UserName = currentProfile.UserName,
                Data = string.Empty,
            };
            audit.UserId = currentProfile.UserId;
            audit.SessionId = request.AuditLogSessionId;

            string serializedDataAuditChangeList = null;

            if (DataAuditChangeList != null)
            {
                if (DataAuditChangeList.Any())
                {
                    // remove full object path from field name from the serialized changelog
                    foreach (var f in DataAuditChangeList.Where(s => s.FieldName.ToString().StartsWith("Merchant Documents")).Where(s => s.FieldName.ToString().EndsWith("FilePath")))
                    {
                        var fieldName = f.FieldName;

                        if (!string.IsNullOrWhiteSpace(f.FieldName))
                        {
                            // When the name has no "[", IndexOf returns -1 and start becomes 0;
                            // when "]" is missing, last is -1. In both cases the condition fails
                            // and the whole field name is used as the replacement value.
                            var start = f.FieldName.IndexOf("[") + 1;
                            var last = f.FieldName.IndexOf("]", start);
                            if (start > 0 & last > 0)
                            {
                                fieldName = f.FieldName.Substring(start, last - start);
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(f.FieldOldValue))
                        {
                            f.FieldOldValue = fieldName;
                        }
                        if (!string.IsNullOrWhiteSpace(f.FieldNewValue))
                        {
                            f.FieldNewValue = fieldName;
                        }
                    }
                }
                // The list is serialized even when it is empty, giving "[]"; only a null list
                // leaves OldDataUpdateSerialized null.
                serializedDataAuditChangeList = JsonConvert.SerializeObject(DataAuditChangeList);
            }

            var auditAction = new AuditactionLog()
            {
                ActionValue = pipeLineAction,
                ActionDate = DateTime.Now,
                ActionName = pipeLineOperation,
                PipelineId = pipelineId,
                OldDataUpdateSerialized = serializedDataAuditChangeList,
                ActionType = (int)PipelineAction,
                OperationType = (int)PipelineOperation,
                Destination = PipelineMagicField,
                BankId = BankIdForAudit
            };

            var reqAuditAction = new Common.Message.AuditLogMessagess.LogAuditReq();
            reqAuditAction.UserAudit = audit;
            reqAuditAction.UserAction = auditAction;
             // Hangfire serializes the call's arguments into the job, so the audit objects and ids
             // are captured now, and the insert happens later on a worker rather than within this
             // request.
             BackgroundJob.Enqueue(() => this.SaveAuditActionData(request.SessionId, request.AuditLogSessionId, audit, auditAction, request.AuditId.ToString()));
        }

        /// <summary>
        /// save user action for audit 
        /// </summary>
        /// <param name="requestSessionId">first session id</param>
        /// <param name="userAuditSessionId">second session id</param>
        /// <param name="userAudit">user audit container</param>
        /// <param name="userAction">user action container</param>
        /// <param name="portalAuditId">portail audit id</param>
        public void SaveAuditActionData(string requestSessionId, string userAuditSessionId, Audit userAudit,
           AuditactionLog userAction, string portalAuditId)
        {
            try
            {
                int auditId = 0;
                int.TryParse(portalAuditId, out auditId);
                if (!string.IsNullOrWhiteSpace(userAuditSessionId))
                {
                    if (auditId <= 0)
                    {
                        var firstAction = SOLRANEX.DBHelper.AuditsDBHelper.GetAuditActionsBySessionIdSelectOne(userAuditSessionId, 0, 0);
                        if (firstAction != null)
                        {
                            auditId = firstAction.AuditId;
                        }
                        else
                        {
                            auditId = SOLRANEX.DBHelper.AuditsDBHelper.SaveAudit(userAudit);
                        }
                    }
                }
                else
                {
                    auditId = SOLRANEX.DBHelper.AuditsDBHelper.SaveAudit(userAudit);
                }
                userAction.AuditId = auditId;
                SOLRANEX.DBHelper.AuditActionLogDBHelper.SaveAuditActionLog(userAction);
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex);
                // Rethrowing after logging makes the Hangfire job fail, so the job is recorded as
                // failed instead of succeeding quietly.
                throw ex;
            }
        }


        /// <summary>
        /// Returns true when email or SMS was chosen, based on NotificationMethod: 1 reads per-bank
        /// configuration flags for both channels, 3 forces email, 2 forces SMS and 4 forces both;
        /// null or any other value sends nothing. The out flags report that choice even when no
        /// message is actually sent.
        /// </summary>
        protected bool CheckSendNotificationWithUserUpdates(string bankName, string roleName, string fullName, string userName, string Password, string Email, string Phone,
            long bankId, out bool isSendEmail, out bool isSendSMS, bool isUserCreation = true, int? NotificationMethod = null, decimal? merchantId = null,
            BankNotificationModel bankNotificationModel = null , bool ? isIXNETRO = null)
        {
            isSendEmail = false;
            if (NotificationMethod == 1)
            {
                bool.TryParse(Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailWithPassword, bankId), out isSendEmail);
            }
            else if (NotificationMethod == 3 || NotificationMethod == 4)
            {
                isSendEmail = true;
            }

            // When isIXNETRO is true, no email is sent, but isSendEmail stays true and still
            // counts towards the return value.
            if (isSendEmail && !isIXNETRO.GetValueOrDefault())
            {
                string emailMessage = string.Empty;
                string subject = string.Empty;
                var systemName = Common.Constants.Resources.SOLRANEX_App_GlobalResources.SystemNameForEmailTemplate;
                NotificationObject notoficationObject = new NotificationObject()
                {
                    FullName = fullName,
                    UserName = userName,
                    Password = Password,
                    BankName = bankName,
                    UserRoleName = roleName,
                    SystemName = systemName, 
                    MerchantId = merchantId
                };

                if (isUserCreation)
                {
                    // checkIfEvn is true only when the role name equals one of the Bank,
                    // BankGroup, VASBanks, GAC or BINStatistics user type names, and it changes
                    // the template only in the UAT environment.
                    bool checkIfEvn = (!string.IsNullOrWhiteSpace(roleName) && ((roleName == SystemUserType.Bank.ToString()) || (roleName == SystemUserType.BankGroup.ToString())
                            || (roleName == SystemUserType.VASBanks.ToString()) || (roleName == SystemUserType.GAC.ToString()) || (roleName == SystemUserType.BINStatistics.ToString())));

                    if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.UAT.ToString())
                    {
                        // In UAT, those roles get the general user-creation body and other roles
                        // get the bank-or-terminal variant; every other environment always uses
                        // the general body.
                        emailMessage = Framework.Manager.SysConfigurationManager.GetConfParameterValue(checkIfEvn ? ConfParameterConstants.UserCreationBodyEmailTemplate 
                                                                                                            : ConfParameterConstants.UserCreationBodyEmailTemplateBankOrTerminal, bankId);
                    }
                    else
                    {
                        emailMessage = Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationBodyEmailTemplate, bankId);
                    }

                    if (!string.IsNullOrWhiteSpace(emailMessage))
                    {
                        // The placeholders in the template are filled from the notification
                        // object, which includes the plain password; a blank template is sent as
                        // it is.
                        emailMessage = emailMessage.ReplaceMailTemplete(notoficationObject);
                    }

                    subject = Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationSubjectEmailTemplate, bankId);

                    if (!string.IsNullOrWhiteSpace(subject))
                    {
                        subject = subject.ReplaceMailTemplete(notoficationObject);
                    }

                    SendEmailAsync(Email, subject, emailMessage, true, null, string.Empty, bankId, null, true, bankNotificationModel);
                }
                else
                {
                    emailMessage = Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserResetPasswordBodyEmailTemplate, bankId);

                    if (!string.IsNullOrWhiteSpace(emailMessage))
                    {
                        emailMessage = emailMessage.ReplaceMailTemplete(notoficationObject);
                    }

                    subject = Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserResetPasswordSubjectEmailTemplate, bankId);

                    if (!string.IsNullOrWhiteSpace(subject))
                    {
                        subject = subject.ReplaceMailTemplete(notoficationObject);
                    }

                    SendEmailAsync(Email, subject, emailMessage, true, null, string.Empty, bankId, null, true, bankNotificationModel);
                }
            }

            isSendSMS = false;
            if (NotificationMethod == 1)
            {
                bool.TryParse(Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendSMSWithPassword, bankId), out isSendSMS);
            }
            else if (NotificationMethod == 2 || NotificationMethod == 4)
            {
                isSendSMS = true;
            }

            if (isSendSMS)
            {

                if (isUserCreation)
                {
                    if (!string.IsNullOrEmpty(Phone))
                    {
                        string messageSMS = Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationSendSMSMessage, bankId);
                        // The creation SMS template takes {0} as the user name and {1} as the
                        // password; a second copy with the password replaced by asterisks of equal
                        // length is also passed, for example "abc123" becomes "******". A blank
                        // phone sends nothing, but isSendSMS stays true.
                        SendSmsAsync(Phone, string.Format(messageSMS, userName, Password), string.Format(messageSMS, userName, new string('*', Password.Length)), 0, bankId, bankNotificationModel);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(Phone))
                    {
                        // For password resets, the template takes only the password as {0}, and
                        // the Arabic variant is chosen from RequestLanguage, which
                        // ExecuteOperation sets to English on authenticated requests.
                        string messageSMS = Framework.Manager.SysConfigurationManager.GetConfParameterValue(RequestLanguage == CUBELang.Arabic ? ConfParameterConstants.UserNewPasswordSendSMSMessage_Ar : ConfParameterConstants.UserNewPasswordSendSMSMessage, bankId);
                        SendSmsAsync(Phone, string.Format(messageSMS, Password), string.Format(messageSMS, new string('*', Password.Length)), 0, bankId, bankNotificationModel);
                    }
                }
            }

            return isSendSMS || isSendEmail;
        }

        /// <summary>
        /// Returns false only when email is enabled for the bank but no support-ticket address is
        /// configured; when email is disabled it returns true without sending anything.
        /// </summary>
        protected bool SendSupportTicketNotifications(bool isHandled, string ticketNumber, long bankId, string merchantId,
                                                      string merchantName, string message, string requestTypeName, string terminalId,
                                                      bool isFromMerchantApp, string creatorName, int merchantRefId, int terminalRefId)
        {
            var actionStatus = true;
            bool isSendEmail = false;
            bool.TryParse(Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailWithSupportTicket, bankId), out isSendEmail);

            if (isSendEmail)
            {
                var bankConfig = Framework.Manager.CacheManager.Instance.GetBankConfiguration(bankId);
                if (bankConfig == null || string.IsNullOrWhiteSpace(bankConfig.SupportTicketEmail))
                {
                    return false;
                }

                BankNotificationModel bankNotificationModel = null;
                if (bankConfig != null)
                {
                    // The bank notification model is attached only when the bank has a positive
                    // HostRefIdForNotification; otherwise null is passed to SendEmailAsync.
                    if (bankConfig.HostRefIdForNotification.GetValueOrDefault() > 0)
                    {
                        bankNotificationModel = new BankNotificationModel()
                        {
                            MerchantId = merchantId,
                            TerminalId = terminalId,
                            Action = BankNotificationManagementConstants.SupportTicket,
                            MerchantName = merchantName,
                            MerchantRefId = merchantRefId.ToString(),
                            TerminalNodeId = terminalRefId.ToString(),
                            SupportTicketMessage = message,
                        };
                    }
                }

                var toMail = bankConfig.SupportTicketEmail;
                var emailMessageTemplate = isHandled ? Common.Constants.Resources.SOLRANEX_App_GlobalResources.SupportTicketSendEmailBodyClosed
                    : Common.Constants.Resources.SOLRANEX_App_GlobalResources.SupportTicketSendEmailBodyDefault;
                var emailMessage = string.Empty;
                var subject = string.Empty;

                // The subject names the source as "Merchant App" for merchant-app tickets, or the
                // environment name otherwise, followed by the ticket number.
                subject = string.Format(Common.Constants.Resources.SOLRANEX_App_GlobalResources.SupportTicketSendEmailSubject,
                                        isFromMerchantApp ? "Merchant App" : Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName, ticketNumber);
                var terminalMessage = string.Empty;
                // The terminal line is left out for merchant-app tickets even when a terminal id
                // is given; each optional line is an empty string when its value is blank.
                if (!isFromMerchantApp && !string.IsNullOrWhiteSpace(terminalId))
                {
                    terminalMessage = string.Format("{0}:{1}", Common.Constants.Resources.SOLRANEX_App_GlobalResources.TerminalID, terminalId);
                }
                var merchantMessage = string.Empty;
                if (!string.IsNullOrWhiteSpace(merchantId))
                {
                    merchantMessage = string.Format("{0}:{1}", Common.Constants.Resources.SOLRANEX_App_GlobalResources.MerchantID, merchantId);
                }
                var merchantNameMessage = string.Empty;
                if (!string.IsNullOrWhiteSpace(merchantName))
                {
                    merchantNameMessage = string.Format("{0}:{1}", Common.Constants.Resources.SOLRANEX_App_GlobalResources.MerchantName, merchantName);
                }
                var byCreator = string.Empty;
                if (!string.IsNullOrWhiteSpace(creatorName))
                {
                    byCreator = string.Format("By : {0}", creatorName);
                }

                // The body template receives eight values in this order: timestamp, merchant name
                // line, merchant id line, terminal line, request type, creator line, ticket
                // message and the "sent from" text, so the closed and default templates must use
                // placeholders {0} to {7}.
                emailMessage = string.Format(emailMessageTemplate, DateTime.Now.ToString("yyyy-MM-dd- HH:mm"), merchantNameMessage, merchantMessage, terminalMessage,
                                            requestTypeName, byCreator, message, Common.Constants.Resources.SOLRANEX_App_GlobalResources.SupportTicketSendEmailSentFrom);

                SendEmailAsync(toMail, subject, emailMessage, true, null, string.Empty, bankId, null, false, bankNotificationModel);
            }

            return actionStatus;
        }

        /// <summary>
        /// Runs as a Hangfire job queued by ExecuteOperation; it reloads the profile by id and
        /// stamps the current time, doing nothing if the user no longer exists.
        /// </summary>
        public void UpdateUserStatus(int userId)
        {
            try
            {
                UserProfile profile = SOLRANEX.DBHelper.UserProfileDBHelper.GetUserProfile(userId, false);
                if (profile != null)
                {
                    profile.LastActivityDate = DateTime.Now;
                    SOLRANEX.DBHelper.UserProfileDBHelper.SaveUserProfile(profile);
                }
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Expects request to be a SaveMerchantReq with non-null logo bytes, which ExecuteOperation
        /// checks before calling it. Each call writes a new GUID-named file under TempImages in the
        /// application base directory.
        /// </summary>
        public void GetImage(T request)
        {
            var imagesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempImages");
            // The name starts with a backslash because it is joined to the folder by string
            // concatenation rather than Path.Combine.
            string imageName = @"\" + Guid.NewGuid().ToString() + ".jpeg";
            var imgPath = imagesPath + imageName;

            try
            {
                if (!Directory.Exists(imagesPath))
                {
                    Directory.CreateDirectory(imagesPath);
                }

                // Decoding the bytes as a Bitmap and saving it rewrites the image to disk; an
                // undecodable logo throws here and is only logged.
                using (Bitmap bm2 = new Bitmap(new MemoryStream((request as SaveMerchantReq).Merchant.Logo)))
                {
                    bm2.Save(imgPath);
                }
            }
            catch(Exception ex)
            {
                LogManager.LogException(ex);
            }

            // The logo is swapped for the file path only when the file was actually written; after
            // a failure the request keeps its original bytes and is serialized with them.
            if (File.Exists(imgPath))
            {
                (request as SaveMerchantReq).Merchant.Logo = null;
                (request as SaveMerchantReq).LogoPath = imgPath;
            }
        }

        /// <summary>
        /// The whole request, after any logo swap, is stored as JSON with Submitted status together
        /// with the serialized change list, so an approver can later replay it; the helper's return
        /// value becomes response.PipelineId.
        /// </summary>
        public long SaveApprovalPipeline(T request, UserProfile profile)
        {
            var pipeline = SOLRANEX.DBHelper.ApprovalPipelineDBHelper.SaveApprovalPipeline(new ApprovalPipeline()
            {
                BankId = profile.BankId.GetValueOrDefault(),
                MakerId = profile.UserId,
                SerializedRequest = JsonConvert.SerializeObject(request),
                Status = (int)PipelineStatus.Submitted,
                ActionType = (int)PipelineAction,
                CreationDate = DateTime.Now,
                OperationType = (int)PipelineOperation,
                ParentId = request.PipelineParentId,
                MagicField = PipelineMagicField,
                OldDataUpdateSerialized = DataAuditChangeList != null ? JsonConvert.SerializeObject(DataAuditChangeList) : null
            });

            return pipeline;
        }

        /// <summary>
        /// Only Maker and Approval user types can be granted; they need an access entry whose
        /// pipeline operation equals PermisionForApproved. Any other user type, or an empty access
        /// list, returns false.
        /// </summary>
        public bool CheckUserPermisionToApproval(UserProfile currentUser)
        {
            var isPermitionGranted = false;
            if (currentUser.UserType == SystemUserType.Maker.ToString() || currentUser.UserType == SystemUserType.Approval.ToString())
            {
                var accessList = ApprovalModuleAccessDBHelper.GetApprovalModuleAccessByUserId(currentUser.UserId);
                if (accessList != null && accessList.Any())
                {
                    isPermitionGranted = accessList.Any(s => s.PipelineOperation == (int)this.PermisionForApproved);
                }
            }

            return isPermitionGranted;
        }

        /// <summary>
        /// Encrypts each non-blank payload and the runtime class name with RC5DataEncryption, then
        /// writes a communication log entry with zero duration and origin. Returns the id
        /// LogManager gives back, or 0 when internalRequest is blank and nothing is logged.
        /// </summary>
        protected long SaveCommunicationLogs(long communicationLogId, int? messageTypeId = null, int? messageFormatId = null,
            string internalRequest = "", string externalRequest = "", string internalResponse = "", string externalResponse = "")
        {
            communicationLogId = 0L;
            if (!string.IsNullOrWhiteSpace(internalRequest) && communicationLogId == 0L)
            {
                var encryptedInternalRequest = !string.IsNullOrWhiteSpace(internalRequest) ? SOLRANEX.Security.RC5DataEncryption.EncryptData(internalRequest) : null;
                var encryptedExternalRequest = !string.IsNullOrWhiteSpace(externalRequest) ? SOLRANEX.Security.RC5DataEncryption.EncryptData(externalRequest) : null;
                var encryptedInternalResponse = !string.IsNullOrWhiteSpace(internalResponse) ? SOLRANEX.Security.RC5DataEncryption.EncryptData(internalResponse) : null;
                var encryptedExternalResponse = !string.IsNullOrWhiteSpace(externalResponse) ? SOLRANEX.Security.RC5DataEncryption.EncryptData(externalResponse) : null;
                var messageOrigin = 0;
                var communicationDuration = 0L;

                var encEntityName = SOLRANEX.Security.RC5DataEncryption.EncryptData(GetType().Name);

                communicationLogId = LogManager.LogCommunicationMessage(encryptedInternalRequest, encryptedInternalResponse, encryptedExternalRequest, encryptedExternalResponse, communicationDuration: communicationDuration, hostId: null, communicationLogId: null,
                    messageTypeId: messageTypeId, messageFormatId: messageFormatId, messageOriginId: messageOrigin,
                    otherMessageOrigin: null, traceId: null, sourceTypeId: 0L, entityName: encEntityName);
            }

            return communicationLogId;
        }

        /// <summary>
        /// Builds base path, then a day-month-year folder with no separators, then the user name,
        /// then the export file name; it returns null when exporting is off, profile is null or the
        /// base path is not configured.
        /// </summary>
        public string GetExportFileName(bool isForExport, string exportFile)
        {
            string exportFileFullPath = null;
            if (isForExport && profile != null)
            {
                var exportBasePath = Framework.Manager.SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PathToSaveExportFiles);
                if (!string.IsNullOrWhiteSpace(exportBasePath))
                {
                    exportFileFullPath = Path.Combine(exportBasePath, DateTime.Now.ToString("ddMMyyyy"), profile.UserName, exportFile);
                }
            }
            return exportFileFullPath;
        }

        public static void SaveExportFile(string fullPath, StringBuilder csv, bool isApplyUnicode)
        {
            try
            {
                var encoding = new System.Text.UTF8Encoding(true, true);
                // The UTF-8 preamble is turned into text and put at the front of the CSV so the
                // saved file begins with a byte-order mark, which helps spreadsheet programs
                // detect UTF-8 when opening it.
                var output = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble()) + csv.AddUnicodeDisclaimer(isApplyUnicode);

                // The full path is split into file name and directory because DataUtility.SaveFile
                // takes them as separate arguments.
                DataUtility.SaveFile(Path.GetFileName(fullPath), Path.GetDirectoryName(fullPath), output);
            }
            catch (Exception) { throw; }
        }

        public static void SaveExportZIPFile(string fullPath, Dictionary<string, byte[]> pdfFiles)
        {
            try
            {
                // Each dictionary key is an entry name and each value the bytes written for it;
                // the directory argument is null because fullPath is passed whole.
                DataUtility.SaveFile(fullPath, null, pdfFiles);
            }
            catch (Exception) { throw; }
        }

        public static void SaveExportPDFFile(string fullPath, byte[] doc)
        {
            try
            {
                // The directory is created first, and any existing file at the path is deleted, so
                // the new bytes always replace an earlier export of the same name.
                Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                if (System.IO.File.Exists(fullPath))
                {
                    System.IO.File.Delete(fullPath);
                }
                System.IO.File.WriteAllBytes(fullPath, doc);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Needs FillExportFile to have run earlier in the same operation, since it writes to
        /// ExportFileFullPath. ZIP is checked before PDF, so a request flagged for both gets a ZIP
        /// holding one PDF named after ReportFileName.
        /// </summary>
        public override void CallGetAndSaveExportFile(T requestParameter, R responseParameter)
        {
            if (requestParameter.IsForExport)
            {

                if (requestParameter.IsForZIPExport)
                {
                    var mapPDFFile = new Dictionary<string, byte[]>();
                    var pdfFile = GetExportPDFFile(requestParameter, responseParameter);
                    mapPDFFile.Add(ReportFileName + ".pdf", pdfFile);
                    SaveExportZIPFile(ExportFileFullPath, mapPDFFile);
                }
                else if(!requestParameter.IsForPDFExport)
                {
                    var csv = GetExportFile(requestParameter, responseParameter);
                    // Every ",=" becomes ",", for example "a,=b" is written as "a,b", so no cell
                    // after the first column begins with an equals sign.
                    csv.Replace(",=", ",");
                    SaveExportFile(ExportFileFullPath, csv, IsApplyUnicode);
                }
                else
                {
                    var pdfFile = GetExportPDFFile(requestParameter, responseParameter);
                    SaveExportPDFFile(ExportFileFullPath, pdfFile);
                }
                

                // The download record is matched by full path and set to Inactive once the file is
                // written, pairing it with the Active record created in FillExportFile.
                SOLRANEX.DBHelper.ExportedFilesDownloadsDBHelper.UpdateExportedFilesDownload(new ExportedFilesDownload()
                {
                    ExportFileFullPath = ExportFileFullPath,
                    UpdateDate = DateTime.Now,
                    Status = (int)WhitelistedIPStatus.Inactive
                });
            }

        }

        // These two methods give the transform classes the responsibility to update the Audit elements
        public virtual void FillCurrentDataForAudit(T request)
        {
            //Called to fill the current data For anaudit
        }
        /// <summary>
        /// Empty hook for subclasses that take the audit baseline from the request instead of from
        /// stored data; nothing in this class calls it.
        /// </summary>
        public virtual void FillCurrentDataForAuditFromRequest(T request)
        {
            //Called to fill the current data For anaudit
        }

        /// <summary>
        /// Copies the communication log id, host, merchant and terminal into the adapter, then runs
        /// a FetchMerchantChannel operation synchronously to fill MerchantChannel, so
        /// requestMerchant should be set before this is called.
        /// </summary>
        public void FillAdapterData(T request, MessagesAdapter adapt, HostsCommunicator dstHost)
        {
            adapt.CommunicationLogId = this.CurrCommunicationLog;
            adapt.Host = dstHost;
            adapt.TransactionMerchant = this.requestMerchant;
            adapt.TransactionTerminal = this.requestTerminal;
           
            var fetchMerchantChannel = new FetchMerchantChannel();

            adapt.MerchantChannel = fetchMerchantChannel.ExecuteOperation(new Common.Message.Framework.core.FetchMerchantChannelReq()
            {
                Merchant = this.requestMerchant
            });
            adapt.StoreId = dstHost.StoreId;
        }
    }
}
