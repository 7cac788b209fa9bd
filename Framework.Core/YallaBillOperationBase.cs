/*
 * Runs one request/response operation through a fixed sequence. ExecuteOperation authorizes the
 * caller, using the stored user profile and session or, for anonymous calls, an HMAC check. It
 * then validates the request and diffs it against a baseline copy to build a field-level change
 * list. Depending on the caller's approval rights, it either executes the business logic or queues
 * the request as a pending approval, and then writes an audit log entry. The change list, pipeline
 * settings and profile live in instance properties set during the call and read by later steps, so
 * an instance carries per-request state. GetChangingForAudit and LocalizationDataAudit turn raw
 * property paths and ids into readable labels and values, while
 * CheckSendNotificationWithUserUpdates sends credential emails and SMS messages.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.ApprovalPipelineMessages;
using Framework.Definitions;
using Framework.Definitions.YallaBill;
using Framework.Manager;
using Hangfire;
using KellermanSoftware.CompareNetObjects;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Resources;
using System.Threading;

namespace Framework.Core
{
    /// <summary>
    /// Generic base for operations whose request and response types need parameterless
    /// constructors, because the flow creates fresh instances of both: the empty response returned
    /// on failure and the empty baseline used when no current data is set for the audit diff.
    /// </summary>
    public abstract class YallaBillOperationBase<T, R> : SOLRANEXOperationBase<T, R>
        where T : YallaBillRequestBase, new()
        where R : YallaBillResponseBase, new()
    {
        /// <summary>
        /// Loaded in ExecuteOperation only when AllowAnonymous is false; on anonymous calls it
        /// stays as it was, so approval-permission and audit steps that test it for null are
        /// skipped.
        /// </summary>
        public UserProfile profile;

        #region Parameters
        /// <summary>
        /// When true, the profile and session checks are replaced by CheckHMAC on the request.
        /// </summary>
        public virtual bool AllowAnonymous { get; set; }
        public virtual Merchant RequestMerchant { get; set; }
        /// <summary>
        /// When true, a profile with no session id is accepted, the request session id is not
        /// compared and no last-activity job is queued.
        /// </summary>
        public virtual bool IsBackgroundTask { get; set; }
        public bool IsContinueExecution { get; set; }
        /// <summary>
        /// Reset to English at the start of every ExecuteOperation call and used to pick the thread
        /// culture.
        /// </summary>
        protected CUBELang RequestLanguage { get; set; }
        /// <summary>
        /// Enables the approval route: when the caller has a BankId but no approval permission,
        /// IsPipeline is set and the request is queued instead of executed.
        /// </summary>
        public virtual bool IsAllowPipeline { get; set; }
        /// <summary>
        /// When true, the change list is built and, for callers who are not authorized approvers,
        /// an audit log row is written after the business step.
        /// </summary>
        public virtual bool IsAllowAudit { get; set; }
        /// <summary>
        /// ExecuteOperation only ever sets this to true and never back to false; while true,
        /// Execute and AfterExecute are skipped.
        /// </summary>
        public virtual bool IsPipeline { get; set; }
        /// <summary>
        /// Field-level differences between CurrentDataForAudit and the request. It is serialized
        /// into both the approval pipeline row and the audit action log, and SaveAuditLogData can
        /// replace it.
        /// </summary>
        public virtual List<DataAudit> DataAuditChangeList { get; set; }
        /// <summary>
        /// Copied into the audit action log's BankId; left null unless SaveAuditLogData receives a
        /// bank id.
        /// </summary>
        public virtual long? BankIdForAudit { get; set; }
        /// <summary>
        /// Together with PipelineAction, this selects the audit message in SaveAuditLogData and is
        /// stored as an int in pipeline and audit rows.
        /// </summary>
        public PipelineOperations PipelineOperation { get; set; }
        public PipelineActions PipelineAction { get; set; }
        /// <summary>
        /// Compared with the PipelineOperation of the caller's ApprovalModuleAccess rows to decide
        /// whether the caller may approve directly.
        /// </summary>
        public PipelineOperations PermisionForApproved { get; set; }
        /// <summary>
        /// Stored as MagicField on the approval pipeline row and as Destination on the audit action
        /// log.
        /// </summary>
        public string PipelineMagicField { get; set; }
        /// <summary>
        /// Position-aligned label lists. The index parsed from a path such as
        /// MerchantMDRExceptional[2] picks the entry at position 2, so their order must match the
        /// request's collection order.
        /// </summary>
        public List<string> MDRExceptionalListChannelForAudit { get; set; }
        public List<string> MDRExceptionalListTerminalTypeForAudit { get; set; }
        public List<string> MDRExceptionalListChannelTemplateForAudit { get; set; }
        public List<string> MDRExceptionalListTerminalTypeTemplateForAudit { get; set; }
        /// <summary>
        /// File names aligned by position with the request's MerchantDocuments collection and used
        /// to label document changes.
        /// </summary>
        public List<string> MerchantDocumentsListForAudit { get; set; }

        /// <summary>
        /// Baseline "old" state for the diff. When it is null, GetChangingForAudit compares against
        /// a new T, so every populated request field appears as a change.
        /// </summary>
        public T CurrentDataForAudit { get; set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// Arabic maps to the Arabic culture constant; every other language value falls back to the
        /// English culture.
        /// </summary>
        protected CultureInfo GetCulture(CUBELang lang)
        {
            if (lang == CUBELang.Arabic)
            {
                return new CultureInfo(MwServerConstants.ArCulture);
            }
            else
            {
                return new CultureInfo(MwServerConstants.EnCulture);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Never throws to the caller: every failure inside the try becomes a response with a
        /// Success code, the exception message and a formatted error ticket.
        /// </summary>
        public override R ExecuteOperation(T request)
        {
            R response = new R();
            // Set before CheckAuthorizationType so that the culture applied below uses the
            // language current after that call.
            RequestLanguage = CUBELang.English;
            CheckAuthorizationType(request);

            try
            {
                // The thread culture governs later culture-sensitive formatting and parsing on
                // this thread, including decimal.Parse and ToString in LocalizationDataAudit.
                Thread.CurrentThread.CurrentCulture = GetCulture(RequestLanguage);
                if (!AllowAnonymous)
                {
                    //Get User Profile
                    profile = UserProfileDBHelper.GetUserProfile(request.CurrentUserId.GetValueOrDefault());
                    // A user id that is missing or has no stored profile ends here with a
                    // NotAuthorized response.
                    if (profile == null)
                    {
                        throw new SOLRANEXNotAuthorizedException(UserModuleConstants.UserNotAuthorizes);
                    }
                    else
                    {
                        //Validate Session with User Session
                        if (profile.CurrentSessionId == null && !IsBackgroundTask)
                        {
                            // For interactive calls, a null stored session means the session was
                            // ended, so the request is refused before the session ids are
                            // compared.
                            throw new SOLRANEXNotAuthorizedException(UserModuleConstants.SessionTerminated);
                        }
                        else if (!IsBackgroundTask && !profile.CurrentSessionId.Equals(request.SessionId))
                        {
                            // The stored session id must equal the request's. A different value
                            // means a newer login replaced this session, and only that newer
                            // session is accepted.
                            throw new SOLRANEXNotAuthorizedException(UserModuleConstants.AnotherSessionLogin);
                        }
                        else
                        {
                            //Update User Last activity date
                            if (!IsBackgroundTask)
                            {
                                // Hangfire records the method and the user id evaluated at enqueue
                                // time, so the last-activity update runs later on a worker and not
                                // inside this request.
                                BackgroundJob.Enqueue(() => UpdateUserStatus(profile.UserId));
                            }
                        }
                    }
                }
                else
                {
                    // Anonymous requests have no profile to check, so the request is authenticated
                    // by its HMAC instead; profile stays unset for the rest of the flow.
                    CheckHMAC(request);
                }

                //Validate Request
                ValidateRequest(request);
                //Validate Request special params
                ValidateRequestParam(request);
                // Runs after both validation steps and before any pipeline or audit work, so the
                // audit diff sees the request as BeforeExecute left it.
                BeforeExecute(request, response);

                #region Pipeline Section
                // Runs on every request, before the audit steps that read PipelineAction,
                // PipelineOperation and PermisionForApproved.
                FillPipelineData(request);
                if (IsAllowPipeline || IsAllowAudit)
                {
                    // Must run before GetChangingForAudit, because the diff reads
                    // CurrentDataForAudit as the old side.
                    FillCurrentDataForAudit(request);
                    DataAuditChangeList = GetChangingForAudit(request);
                }



                // A caller without a BankId, including every anonymous call, never has approval
                // permission.
                bool hasPermisionToApprove = profile?.BankId != null ? CheckUserPermisionToApproval(profile) : false;
                // Example: a bank user of any type other than SystemAdmin or SystemSupervisor
                // always gets false above, so with IsAllowPipeline set the request is queued. An
                // admin with a matching approval access row executes directly.
                if (IsAllowPipeline && (profile?.BankId != null) && !hasPermisionToApprove)
                {
                    IsPipeline = true;
                }
                //Get System Mode
                GetSystemMode();
                //Business Logic
                if (!IsPipeline)
                {
                    // Direct path: business logic, then the post-step hook. Neither runs when the
                    // request is routed to approval.
                    Execute(request, response);
                    AfterExecute(request, response);
                }
                else if (profile == null || (profile.UserType != SystemUserType.SystemAdmin.ToString() && profile.UserType != SystemUserType.SystemSupervisor.ToString()))
                {
                    // A queued request must carry at least one change. An empty list, which
                    // includes every Delete because LocalizationDataAudit empties it, becomes a
                    // business error. An admin or supervisor in pipeline mode skips this branch
                    // and the Execute branch, so nothing runs and the response keeps its defaults.
                    if (DataAuditChangeList != null && DataAuditChangeList.Any())
                    {
                        // The new pipeline row id is returned to the client and also passed to the
                        // audit log below.
                        response.PipelineId = SaveApprovalPipeline(request, profile);
                        response.IsSubmittedForApproval = true;
                    }
                    else
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.NoAnyChangeInRequest);
                    }
                }
                // Approvers with permission get no maker audit row here. The false argument labels
                // the entry as "Maker", and PipelineId is null whenever the request executed
                // directly.
                if (IsAllowAudit && !hasPermisionToApprove && profile != null)
                {
                    SaveAuditLogData(request, profile, response.PipelineId, false);
                }
                #endregion
            }
            #region Exception
            catch (SOLRANEXNotAuthorizedException ue)
            {
                // The catch order matters: the three specific exception types are handled before
                // the general Exception, and each maps to its own Success code.
                long errorTicket = LogManager.LogException(ue);
                response.Success = SuccessEnum.NotAuthorized;
                response.Errors = new List<string> { ue.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorTicket);
            }
            catch (SOLRANEXBusinessException be)
            {
                long errorTicket = LogManager.LogException(be);
                response.Success = SuccessEnum.IsBusinessException;
                response.Errors = new List<string> { be.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorTicket);
            }
            catch (SOLRANEXSystemException se)
            {
                long errorTicket = LogManager.LogException(se);
                response.Success = SuccessEnum.IsSystemException;
                response.Errors = new List<string> { se.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorTicket);
            }
            catch (Exception e)
            {
                // Catch-all for anything else, including database or library failures, reported as
                // an unknown exception with its raw message.
                long errorTicket = LogManager.LogException(e);
                response.Success = SuccessEnum.IsUnknowException;
                response.Errors = new List<string> { e.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorTicket);
            }
            #endregion

            // The response is returned on success and failure alike; callers must check Success
            // rather than expect an exception.
            return response;
        }

        /// <summary>
        /// Only when CheckSystemMode is set, the system mode is validated in English against
        /// RequestMerchant, which may be null on operations that never set it.
        /// </summary>
        protected void GetSystemMode()
        {
            if (CheckSystemMode)
            {
                this.ValidateSystemMode(CUBELang.English, RequestMerchant);
            }
        }

        /// <summary>
        /// The optional arguments override the shared magic field, change list and bank id before
        /// composing, which lets an approving caller replay a stored pipeline's data. A combination
        /// of operation and action with no case below writes nothing.
        /// </summary>
        protected void SaveAuditLogData(T request, UserProfile currentProfile, long? pipeLineId, bool isApprover = true, string magicField = null, List<DataAudit> dataAuditChangeList = null, long? bankId = null)
        {
            if (!string.IsNullOrWhiteSpace(magicField))
            {
                this.PipelineMagicField = magicField;
            }
            if (dataAuditChangeList != null)
            {
                this.DataAuditChangeList = dataAuditChangeList;
            }

            if (bankId.HasValue)
            {
                this.BankIdForAudit = bankId;
            }

            // User operations log five actions: create, update, delete, status and password reset.
            // Any other action writes nothing.
            if (PipelineOperation == PipelineOperations.User)
            {
                if (PipelineAction == PipelineActions.Create)
                {
                    this.ComposeAuditData(request, currentProfile, PipelineOperations.User.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.UserCreate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Update)
                {
                    this.ComposeAuditData(request, currentProfile, PipelineOperations.User.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.UserUpdate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Delete)
                {
                    this.ComposeAuditData(request, currentProfile, PipelineOperations.User.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.UserDelete), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Status)
                {
                    this.ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.UserStatus), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.UserResetPassword)
                {
                    this.ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.UserResetPassword), pipeLineId);
                }
            }
            else if (PipelineOperation == PipelineOperations.Merchant)
            {
                // Merchant operations log only create, update and delete.
                if (PipelineAction == PipelineActions.Create)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.MerchantCreate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Update)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.MerchantUpdate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Delete)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.MerchantDelete), pipeLineId);
                }
            }
            else if (PipelineOperation == PipelineOperations.Terminal)
            {
                // For terminals, any action other than Create or Update is logged with the
                // terminal delete message.
                if (PipelineAction == PipelineActions.Create)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.TerminalCreate), pipeLineId);
                }
                else if (PipelineAction == PipelineActions.Update)
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.TerminalUpdate), pipeLineId);
                }
                else
                {
                    ComposeAuditData(request, currentProfile, PipelineOperation.ToString(), ComposeAuditMessage(isApprover, currentProfile.UserName, PipeLineActionsConstants.TerminalDelete), pipeLineId);
                }
            }
        }

        /// <summary>
        /// Fills the shared message template with the role word ("Approver" or "Maker"), the user
        /// name and the action text.
        /// </summary>
        private string ComposeAuditMessage(bool isApprover, string userName, string operation)
        {
            return string.Format(PipeLineActionsConstants.AuditActionMessage, isApprover ? "Approver" : "Maker", userName, operation);
        }

        /// <summary>
        /// Builds the audit header from the request and profile, serializes the change list and
        /// saves one action row linked to that header.
        /// </summary>
        private void ComposeAuditData(T request, UserProfile currentProfile, string pipeLineOperation, string pipeLineAction, long? pipelineId)
        {
            Audit userAudit = new Audit()
            {
                IpAddress = request.RequestIp,
                UserName = currentProfile.UserName,
                UserId = currentProfile.UserId,
                SessionId = request.AuditLogSessionId,
                Data = string.Empty,
            };

            string changingDataString = null;
            if (DataAuditChangeList != null)
            {
                if (DataAuditChangeList.Any())
                {
                    // Matches entries already renamed by LocalizationDataAudit. For example,
                    // "Merchant Documents number 2 File Name: [contract.pdf] Field Name: FilePath"
                    // gives "contract.pdf", which replaces both non-empty values so file paths are
                    // not logged. The items are changed in place, so the shared list is altered
                    // too.
                    foreach (var item in DataAuditChangeList.Where(s => s.FieldName.ToString().StartsWith("Merchant Documents")).Where(s => s.FieldName.ToString().EndsWith("FilePath")))
                    {
                        string tempString = item.FieldName;
                        if (!string.IsNullOrWhiteSpace(item.FieldName))
                        {
                            int indexFrom = item.FieldName.IndexOf("[") + 1;
                            int indexTo = item.FieldName.IndexOf("]", indexFrom);
                            // With no brackets, IndexOf returns -1 and indexFrom becomes 0, so the
                            // whole field name is used as the replacement value.
                            if (indexFrom > 0 && indexTo > 0)
                            {
                                tempString = item.FieldName.Substring(indexFrom, indexTo - indexFrom);
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = tempString;
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            item.FieldNewValue = tempString;
                        }
                    }
                }
                // Serialized after the replacement above, so the stored JSON holds file names
                // rather than paths; a null list leaves the column null.
                changingDataString = JsonConvert.SerializeObject(DataAuditChangeList);
            }

            #region Audit Log
            // ActionType and OperationType store the enum values as ints, and ActionValue carries
            // the composed human-readable message.
            AuditactionLog userAction = new AuditactionLog()
            {
                ActionValue = pipeLineAction,
                ActionDate = DateTime.Now,
                ActionName = pipeLineOperation,
                PipelineId = pipelineId,
                OldDataUpdateSerialized = changingDataString,
                ActionType = (int)PipelineAction,
                OperationType = (int)PipelineOperation,
                Destination = PipelineMagicField,
                BankId = BankIdForAudit
            };

            Common.Message.AuditLogMessagess.LogAuditReq auditData = new Common.Message.AuditLogMessagess.LogAuditReq
            {
                UserAudit = userAudit,
                UserAction = userAction
            };

            // Header and action are saved through the shared helper, keyed by the request's audit
            // session id.
            SaveAuditActionData(request.SessionId, request.AuditLogSessionId, userAudit, userAction);
            #endregion
        }

        /// <summary>
        /// Reuses the audit header already stored for the same audit session id, so several actions
        /// in one session share one header. A blank session id or no existing header creates a new
        /// header row.
        /// </summary>
        protected static void SaveAuditActionData(string requestSessionId, string userAuditSessionId, Common.DbPropertyLayer.Audit userAudit, Common.DbPropertyLayer.AuditactionLog userAction)
        {
            int AuditId = 0;
            if (!string.IsNullOrWhiteSpace(userAuditSessionId))
            {
                var startPointAudit = AuditsDBHelper.GetAuditActionsBySessionIdSelectOne(userAuditSessionId);
                if (startPointAudit != null)
                {
                    AuditId = startPointAudit.AuditId;
                }
                else
                {
                    AuditId = AuditsDBHelper.SaveAudit(userAudit);
                }
            }
            else
            {
                AuditId = AuditsDBHelper.SaveAudit(userAudit);
            }
            // Links the action to whichever header id was chosen before saving it.
            userAction.AuditId = AuditId;
            AuditActionLogDBHelper.SaveAuditActionLog(userAction);
        }

        /// <summary>
        /// Returns only the email outcome. It is true when no email was attempted, and SMS results
        /// do not affect it.
        /// </summary>
        protected bool CheckSendNotificationWithUserUpdates(string bankName,
                                                            string roleName,
                                                            string fullName,
                                                            string userName,
                                                            string Password,
                                                            string Email,
                                                            string Phone,
                                                            long bankId,
                                                            bool isUserCreation = true,
                                                            int? NotificationMethod = null)
        {
            bool isEMailSend = true;
            bool isEmailAllow = false;
            // EmailAndSMS defers to a per-bank configuration flag, and a value that does not parse
            // as a boolean leaves email off. The two popup combinations that include email force
            // it on, and any other or null method sends no email.
            if (NotificationMethod != null && NotificationMethod == (int)NotificationMethods.EmailAndSMS)
            {
                bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailWithPassword, bankId), out isEmailAllow);
            }
            else if ((NotificationMethod != null && NotificationMethod == (int)NotificationMethods.SMSAndEmailAndApplicationPopup) 
                || (NotificationMethod != null && NotificationMethod == (int)NotificationMethods.ApplicationPopupAndEmail))
            {
                isEmailAllow = true;
            }

            if (isEmailAllow)
            {
                string mailBody = string.Empty;
                string mailSubject = string.Empty;

                // The system name and the caller's details fill the placeholders of the configured
                // subject and body templates.
                string systemName = Common.Constants.Resources.SOLRANEX_App_GlobalResources.SystemNameForEmailTemplate;
                NotificationObject mailTempleteParamObject = new NotificationObject()
                {
                    FullName = fullName,
                    UserName = userName,
                    Password = Password,
                    BankName = bankName,
                    UserRoleName = roleName,
                    SystemName = systemName
                };
                // Creation and password reset read different per-bank template keys. An empty
                // template is left as it is and still passed to SendEmail.
                if (isUserCreation)
                {
                    mailBody = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationBodyEmailTemplate, bankId);
                    if (!string.IsNullOrWhiteSpace(mailBody))
                    {
                        mailBody = mailBody.ReplaceMailTemplete(mailTempleteParamObject);
                    }
                    mailSubject = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationSubjectEmailTemplate, bankId);
                    if (!string.IsNullOrWhiteSpace(mailSubject))
                    {
                        mailSubject = mailSubject.ReplaceMailTemplete(mailTempleteParamObject);
                    }
                    isEMailSend = SendEmail(Email, mailSubject, mailBody, true, null, string.Empty, bankId, isUserCreation: true);
                }
                else
                {
                    mailBody = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserResetPasswordBodyEmailTemplate, bankId);
                    if (!string.IsNullOrWhiteSpace(mailBody))
                    {
                        mailBody = mailBody.ReplaceMailTemplete(mailTempleteParamObject);
                    }
                    mailSubject = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserResetPasswordSubjectEmailTemplate, bankId);
                    if (!string.IsNullOrWhiteSpace(mailSubject))
                    {
                        mailSubject = mailSubject.ReplaceMailTemplete(mailTempleteParamObject);
                    }
                    isEMailSend = SendEmail(Email, mailSubject, mailBody, true, null, string.Empty, bankId, isUserCreation: true);
                }
            }

            // SMS eligibility follows the same pattern as email, using the SMS configuration flag
            // and the popup-plus-SMS combinations.
            bool isSmsAllow = false;
            if (NotificationMethod != null && NotificationMethod == (int)NotificationMethods.EmailAndSMS)
            {
                bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendSMSWithPassword, bankId), out isSmsAllow);
            }
            else if ((NotificationMethod != null && NotificationMethod == (int)NotificationMethods.SMSAndEmailAndApplicationPopup)
                || (NotificationMethod != null && NotificationMethod == (int)NotificationMethods.ApplicationPopupAndSMS))
            {
                isSmsAllow = true;
            }

            if (isSmsAllow)
            {
                if (isUserCreation)
                {
                    // Without a phone number no SMS is sent, even when SMS is allowed.
                    if (!System.String.IsNullOrEmpty(Phone))
                    {
                        string smsText = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationSendSMSMessage, bankId);
                        // The creation template takes the user name as {0} and the password as
                        // {1}. A masked copy uses asterisks of the same length, so a 4-character
                        // password shows as "****". Password must be non-null here because its
                        // Length is read.
                        String SMSMessageHtmlToSend = String.Format(smsText, userName, Password);
                        string strHtmlHiddenPassword = String.Format(smsText, userName, new string('*', Password.Length));
                        SendSmsAsync(Phone, SMSMessageHtmlToSend, strHtmlHiddenPassword, 0, bankId);
                    }
                }
                else
                {
                    if (!System.String.IsNullOrEmpty(Phone))
                    {
                        // The reset template takes only the new password, as {0}; the masked copy
                        // follows the same rule as for creation.
                        string smsText = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserNewPasswordSendSMSMessage, bankId);
                        String SMSMessageHtmlToSend = String.Format(smsText, Password);
                        string strHtmlHiddenPassword = String.Format(smsText, new string('*', Password.Length));
                        SendSmsAsync(Phone, SMSMessageHtmlToSend, strHtmlHiddenPassword, 0, bankId);
                    }
                }
            }

            return isEMailSend;
        }

        /// <summary>
        /// Target of the Hangfire job queued by ExecuteOperation. It reloads the profile by id,
        /// stamps the current time and saves it, and an id with no profile is ignored.
        /// </summary>
        public void UpdateUserStatus(int userId)
        {
            try
            {
                UserProfile user = UserProfileDBHelper.GetUserProfile(userId);
                if (user != null)
                {
                    user.LastActivityDate = DateTime.Now;
                    UserProfileDBHelper.SaveUserProfile(user);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so Hangfire sees the job as failed.
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Stores the whole request as JSON with Pending status and the caller as maker, along with
        /// the change list. The BankId default of 0 is not reached from ExecuteOperation, which
        /// only queues when BankId is set. Returns the saved row's id.
        /// </summary>
        public long SaveApprovalPipeline(T request, UserProfile profile)
        {
            ApprovalPipeline pipelinedata = new ApprovalPipeline()
            {
                BankId = profile.BankId.GetValueOrDefault(),
                MakerId = profile.UserId,
                SerializedRequest = JsonConvert.SerializeObject(request),
                Status = (int)PipelineStatus.Pending,
                ActionType = (int)PipelineAction,
                CreationDate = DateTime.Now,
                OperationType = (int)PipelineOperation,
                ParentId = request.PipelineParentId,
                MagicField = PipelineMagicField,
                OldDataUpdateSerialized = DataAuditChangeList != null ? JsonConvert.SerializeObject(DataAuditChangeList) : null
            };
            return ApprovalPipelineDBHelper.SaveApprovalPipeline(pipelinedata);
        }

        /// <summary>
        /// Only SystemAdmin and SystemSupervisor users can qualify, and only with an
        /// ApprovalModuleAccess row whose PipelineOperation equals PermisionForApproved; everyone
        /// else gets false.
        /// </summary>
        public bool CheckUserPermisionToApproval(UserProfile currentUser)
        {
            bool hasPermision = false;
            if (currentUser.UserType == SystemUserType.SystemAdmin.ToString() || 
                currentUser.UserType == SystemUserType.SystemSupervisor.ToString())
            {
                List<ApprovalModuleAccess> approvalPermisions = ApprovalModuleAccessDBHelper.GetApprovalModuleAccessByUserId(currentUser.UserId);
                if (approvalPermisions != null && approvalPermisions.Any())
                {
                    hasPermision = approvalPermisions.Any(s => s.PipelineOperation == (int)PermisionForApproved);
                }
            }
            return hasPermision;
        }

        /// <summary>
        /// Hook for setting CurrentDataForAudit before the diff; the base version leaves it
        /// untouched.
        /// </summary>
        public virtual void FillCurrentDataForAudit(T request)
        {
        }

        /// <summary>
        /// Diffs CurrentDataForAudit (old) against the request (new), drops technical and sensitive
        /// paths, prunes empty entries and, unless notAllowLocalization is set, translates names
        /// and values for display.
        /// </summary>
        public List<DataAudit> GetChangingForAudit(T requestPipline, bool notAllowLocalization = false)
        {
            T currentData = CurrentDataForAudit;
            if (currentData == null)
            {
                currentData = new T();
            }

            // MaxDifferences is raised to int.MaxValue so every differing property is reported,
            // not only the first few.
            CompareLogic comparar = new CompareLogic
            {
                Config =
                    {
                        MaxDifferences = int.MaxValue
                    }
            };
            // The argument order fixes the sides: Object1Value is the stored value and
            // Object2Value is the incoming one.
            ComparisonResult listDifferences = comparar.Compare(currentData, requestPipline);

            // Collection filters keep an entry unless it has both the prefix and the suffix.
            // MerchantMDRListData[3].Id is dropped while MerchantMDRListData[3].MDRValue stays,
            // and Contains also drops any path containing the text, so "].Identifier" would match
            // "].Id". The comparer's "(null)" text becomes an empty string.
            List<DataAudit> data = listDifferences.Differences.Where(s => s.PropertyName != "SessionId")
                .Where(s => s.PropertyName != "RegisterUserByMobile")
                .Where(s => s.PropertyName != "PipelineParentId")
                .Where(s => s.PropertyName != "Password")
                .Where(s => s.PropertyName != "CurrentUserId")
                .Where(s => s.PropertyName != "AuditLogSessionId")
                .Where(s => s.PropertyName != "RequestIp")
                .Where(s => s.PropertyName != "UserId")
                .Where(s => s.PropertyName != "MerchantmVisaAccount.IsMerchant")
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRListData[") || !s.PropertyName.Contains("].MerchantSettlement_Id"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRListData[") || !s.PropertyName.Contains("].TerminalTypeId"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRListData[") || !s.PropertyName.Contains("].Id"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExpTemplate[") || !s.PropertyName.Contains("].Id"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExpTemplate[") || !s.PropertyName.Contains("].MerchantSettlementId"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExpTemplate[") || !s.PropertyName.Contains("].TerminalTypeId"))
                .Where(s => s.PropertyName != "Merchant.BankMDRTemplateId")
                .Where(s => s.PropertyName != "Merchant.CreationDate")
                .Where(s => s.PropertyName != "Merchant.LastUpdateDate")
                .Where(s => s.PropertyName != "Merchant.Terminals")
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].IsBinRule"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].IsSeasonalRule"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].IsAmountRule"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].IsMIDRule"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].IsMCCRule"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].RuleOrder"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].Id"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].MerchantMDRExpTemplateId"))
                .Where(s => !s.PropertyName.StartsWith("MerchantMDRExceptional[") || !s.PropertyName.Contains("].TerminalTypeId"))
                .Where(s => s.PropertyName != "OldPassword")
                .Where(s => s.PropertyName != "NewPassword")
                .Where(s => s.PropertyName != "ConfirmPassword")
                .Where(s => !s.PropertyName.StartsWith("MerchantDocuments[") || !s.PropertyName.Contains("].DocumentId"))
                .Where(s => !s.PropertyName.StartsWith("MerchantDocuments[") || !s.PropertyName.Contains("].MerchantRefID"))
                .Where(s => !s.PropertyName.StartsWith("MerchantDocuments[") || !s.PropertyName.Contains("].CreationDate"))
                .Where(s => !s.PropertyName.StartsWith("MerchantDocuments[") || !s.PropertyName.Contains("].LastUpdateDate"))
                .Where(s => !s.PropertyName.StartsWith("MerchantDocuments[") || !s.PropertyName.Contains("].FileName"))
                .Select(s => new DataAudit()
                {
                    FieldName = s.PropertyName,
                    FieldOldValue = s.Object1Value != "(null)" ? s.Object1Value : string.Empty,
                    FieldNewValue = s.Object2Value != "(null)" ? s.Object2Value : string.Empty
                }).ToList();
            // Create keeps only fields with a new value, so blank request fields add no noise.
            // Other actions keep a field when either side has a value.
            if (data != null && data.Any())
            {
                if (PipelineAction == PipelineActions.Create)
                {
                    data = data.Where(s => !string.IsNullOrWhiteSpace(s.FieldNewValue)).ToList();
                }
                else
                {
                    data = data.Where(s => !string.IsNullOrWhiteSpace(s.FieldNewValue) || !string.IsNullOrWhiteSpace(s.FieldOldValue)).ToList();
                }

                // A latitude counts as unchanged when the new text is at least 16 characters and
                // occurs inside the old one. For example, old "31.235710999999991" and new
                // "31.2357109999999" (16 characters) are removed as a precision-only difference.
                var changeLat = data.FirstOrDefault(s => s.FieldName == "Merchant.Lat");
                if (changeLat != null && !string.IsNullOrWhiteSpace(changeLat.FieldOldValue) && !string.IsNullOrWhiteSpace(changeLat.FieldNewValue) &&
                    changeLat.FieldNewValue.Length >= 16 && changeLat.FieldOldValue.Contains(changeLat.FieldNewValue))
                {
                    data.Remove(changeLat);
                }

                // The same precision rule applies to Merchant.Lang.
                var changeLang = data.FirstOrDefault(s => s.FieldName == "Merchant.Lang");
                if (changeLang != null && !string.IsNullOrWhiteSpace(changeLang.FieldOldValue) && !string.IsNullOrWhiteSpace(changeLang.FieldNewValue) &&
                    changeLang.FieldNewValue.Length >= 16 && changeLang.FieldOldValue.Contains(changeLang.FieldNewValue))
                {
                    data.Remove(changeLang);
                }
            }

            // Callers needing raw property paths, for example to match them again, pass true and
            // skip localization.
            if (notAllowLocalization)
            {
                return data;
            }
            return LocalizationDataAudit(data);
        }

        /// <summary>
        /// Rewrites entries in place: resource-known paths get a display name and a converted
        /// value, and indexed collection paths get a composed label.
        /// </summary>
        private List<DataAudit> LocalizationDataAudit(List<DataAudit> model)
        {
            if (model == null || !model.Any())
            {
                return model;
            }
            // For Delete, an empty list is returned, so no field changes are recorded for
            // deletions.
            if (PipelineAction == PipelineActions.Delete)
            {
                return new List<DataAudit>();
            }
            // GetString looks up the raw property path as the resource key and uses the current UI
            // culture, not the CurrentCulture set in ExecuteOperation.
            ResourceManager rm = new ResourceManager(typeof(Common.Constants.Resources.DataAuditFields));
            foreach (var item in model)
            {
                // A null result means the path has no resource entry; such entries fall through to
                // the collection-prefix branches or are left unchanged.
                var fieldName = rm.GetString(item.FieldName);
                if (fieldName != null)
                {
                    item.FieldName = fieldName;
                    long tempId = 0;
                    // Branches compare the localized name with the same resource value, so both
                    // sides come from the same culture.
                    if (fieldName == Common.Constants.Resources.DataAuditFields.BankId.ToString() ||
                             fieldName == Common.Constants.Resources.DataAuditFields.Terminal_BankId.ToString())
                    {
                        // Only positive numeric ids are looked up. An unknown bank, zero or
                        // non-numeric text keeps the raw value, and each side is converted on its
                        // own.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            var bank = BankDBHelper.GetBank(tempId);
                            if (bank != null)
                            {
                                item.FieldNewValue = bank.Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var bank = BankDBHelper.GetBank(tempId);
                            if (bank != null)
                            {
                                item.FieldOldValue = bank.Name;
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_MerchantId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            // Parsed with the current culture and floored, so "123456.0" becomes
                            // "123456"; text that does not parse as a decimal throws.
                            item.FieldNewValue = Math.Floor(decimal.Parse(item.FieldNewValue)).ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = Math.Floor(decimal.Parse(item.FieldOldValue)).ToString();
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.UserRole.ToString())
                    {
                        // Roles are matched on the lookup Value and shown by DisplayName; a value
                        // with no matching role stays as it is.
                        var userRoles = LookupDBHelper.GetLookup(LookupEntities.UserRole);
                        if (userRoles != null && userRoles.Any())
                        {
                            if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                            {                               
                                var newRole = userRoles.FirstOrDefault(s => s.Value == item.FieldNewValue);
                                if (newRole != null)
                                {
                                    item.FieldNewValue = newRole.DisplayName;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                            {
                                var oldRole = userRoles.FirstOrDefault(s => s.Value == item.FieldOldValue);
                                if (oldRole != null)
                                {
                                    item.FieldOldValue = oldRole.DisplayName;
                                }
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_CountryId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Countries come from the in-memory cache rather than the database.
                            var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == tempId);
                            if (country != null)
                            {
                                item.FieldNewValue = country.Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == tempId);
                            if (country != null)
                            {
                                item.FieldOldValue = country.Name;
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_StateId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == tempId);
                            if (state != null)
                            {
                                item.FieldNewValue = state.Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == tempId);
                            if (state != null)
                            {
                                item.FieldOldValue = state.Name;
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MaxBalanceLimit.ToString())
                    {
                        // Only positive values are reformatted. The new value goes through
                        // FormatAmount, while the old value is converted from piasters and printed
                        // with two decimals.
                        decimal tempMaxBalanceLimit = 0;
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && decimal.TryParse(item.FieldNewValue, out tempMaxBalanceLimit) && tempMaxBalanceLimit > 0)
                        {
                            item.FieldNewValue = AmountConverter.FormatAmount(tempMaxBalanceLimit);
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && decimal.TryParse(item.FieldOldValue, out tempMaxBalanceLimit) && tempMaxBalanceLimit > 0)
                        {
                            item.FieldOldValue = AmountConverter.ConvertFromPiaster(tempMaxBalanceLimit).ToString("0.00");
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.TerminalNodeId.ToString() ||
                             fieldName == Common.Constants.Resources.DataAuditFields.Terminal_DigQRNodeId.ToString())
                    {
                        // The id is cast to int for the lookup and shown as "TerminalId-Name".
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            var terminal = TerminalDBHelper.GetTerminal((int)tempId);
                            if (terminal != null)
                            {
                                item.FieldNewValue = $"{terminal.TerminalId}-{terminal.Name}";
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var terminal = TerminalDBHelper.GetTerminal((int)tempId);
                            if (terminal != null)
                            {
                                item.FieldOldValue = $"{terminal.TerminalId}-{terminal.Name}";
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantRefId.ToString() ||
                       fieldName == Common.Constants.Resources.DataAuditFields.PrimaryMerchantRefId.ToString() ||
                       fieldName == Common.Constants.Resources.DataAuditFields.Merchant_MerchantParentId.ToString() ||
                       fieldName == Common.Constants.Resources.DataAuditFields.Merchant_AggregatorId.ToString())
                    {
                        // All four merchant-reference fields are shown as
                        // "MerchantId-MerchantName" when the merchant exists.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            var merchant = MerchantDBHelper.GetMerchant(tempId);
                            if (merchant != null)
                            {
                                item.FieldNewValue = $"{merchant.MerchantId}-{merchant.MerchantName}";
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var merchant = MerchantDBHelper.GetMerchant(tempId);
                            if (merchant != null)
                            {
                                item.FieldOldValue = $"{merchant.MerchantId}-{merchant.MerchantName}";
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_CategoryCodeId.ToString())
                    {
                        int temp;
                        // The category code has no positive check, so 0 is looked up as well.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && int.TryParse(item.FieldNewValue, out temp))
                        {
                            var category = MerchantCategoryCodeDBHelper.GetMerchantCategoryCode(temp);
                            if (category != null)
                            {
                                item.FieldNewValue = $"{category.Id}-{category.CatName}";
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && int.TryParse(item.FieldOldValue, out temp))
                        {
                            var category = MerchantCategoryCodeDBHelper.GetMerchantCategoryCode(temp);
                            if (category != null)
                            {
                                item.FieldOldValue = $"{category.Id}-{category.CatName}";
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.NotificationMethod.ToString() ||
                       fieldName == Common.Constants.Resources.DataAuditFields.MerchantNotificationMethod.ToString())
                    {
                        NotificationMethods tempMethod;
                        // Enum.TryParse accepts names or numeric strings, and a number not defined
                        // in the enum stays as its digits after ToString.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && Enum.TryParse(item.FieldNewValue, out tempMethod))
                        {
                            item.FieldNewValue = tempMethod.ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && Enum.TryParse(item.FieldOldValue, out tempMethod))
                        {
                            item.FieldOldValue = tempMethod.ToString();
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Terminal_TerminalTypeId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            // A direct cast prints the enum member name, or the bare number when
                            // no member has that value.
                            item.FieldNewValue = ((TerminalTypes)(int)tempId).ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            item.FieldOldValue = ((TerminalTypes)(int)tempId).ToString();
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantBranchId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Branch ids are shown as the branch's MerchantName.
                            var Branch = MerchantBranchDBHelper.GetMerchantBranch(tempId);
                            if (Branch != null)
                            {
                                item.FieldNewValue = Branch.MerchantName;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var Branch = MerchantBranchDBHelper.GetMerchantBranch(tempId);
                            if (Branch != null)
                            {
                                item.FieldOldValue = Branch.MerchantName;
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantSettlementData_SettCurrency.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Currencies come from the cache and are shown by their Describtion
                            // text.
                            var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == tempId);
                            if (currency != null)
                            {
                                item.FieldNewValue = currency.Describtion;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == tempId);
                            if (currency != null)
                            {
                                item.FieldOldValue = currency.Describtion;
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Status.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            // The status number is cast to UserStatus and printed as the member
                            // name.
                            item.FieldNewValue = ((UserStatus)(int)tempId).ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            item.FieldOldValue = ((UserStatus)(int)tempId).ToString();
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantSettlementData_SettCountry.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == tempId);
                            if (country != null)
                            {
                                item.FieldNewValue = country.Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == tempId);
                            if (country != null)
                            {
                                item.FieldOldValue = country.Name;
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantSettlementData_SettlementAccountType.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            // Zero or a negative account type becomes an empty string instead of
                            // an enum name.
                            if (tempId > 0)
                            {
                                item.FieldNewValue = ((MerchantAccountType)(int)tempId).ToString();
                            }
                            else
                            {
                                item.FieldNewValue = String.Empty;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            if (tempId > 0)
                            {
                                item.FieldOldValue = ((MerchantAccountType)(int)tempId).ToString();
                            }
                            else
                            {
                                item.FieldOldValue = String.Empty;
                            }
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAPassword.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAAccessCode.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMASecretHashKey.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_Password.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.Merchant_MerchantSecureKey.ToString())
                    {
                        // Secret fields are replaced with a fixed six-asterisk mask, so neither
                        // the value nor its length reaches the audit record.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            item.FieldNewValue = "******";
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = "******";
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantmVisaAccount_AccountId.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantmVisaAccount_MerchantAccountId.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantSettlementData_SettBankAccNumber.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAMerchantId.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAUser.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_UserName.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_URL.ToString() ||
                        fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_MerchantName.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            // These fields arrive encrypted, so both sides are decrypted before
                            // display.
                            item.FieldNewValue = RC4DataEncryption.DecryptData(item.FieldNewValue);
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = RC4DataEncryption.DecryptData(item.FieldOldValue);
                        }
                    }
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_TermsAndConditions.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            // Terms text is decrypted and then HTML-decoded, so stored entities
                            // show as plain characters.
                            item.FieldNewValue = WebUtility.HtmlDecode(RC5DataEncryption.DecryptData(item.FieldNewValue));
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = WebUtility.HtmlDecode(RC5DataEncryption.DecryptData(item.FieldOldValue));
                        }
                    }
                }
                else if (item.FieldName.StartsWith("MerchantMDRExpTemplate["))
                {
                    // For example, "MerchantMDRExpTemplate[2].MDRValue" has '[' at 22, so
                    // indexFrom is 23, indexTo is 24, the index is "2" and the field, read from
                    // indexTo + 2, is "MDRValue".
                    int indexFrom = item.FieldName.IndexOf("[") + 1;
                    int indexTo = item.FieldName.IndexOf("]", indexFrom);
                    string tempString = item.FieldName.Substring(indexFrom, indexTo - indexFrom);
                    string tempField = item.FieldName.Substring(indexTo + 2);
                    int tempNO = 0;
                    int.TryParse(tempString, out tempNO);
                    string tempChannel = string.Empty;
                    if (MDRExceptionalListChannelTemplateForAudit != null && MDRExceptionalListChannelTemplateForAudit.Any())
                    {
                        try
                        {
                            // An index past the end of the list throws, and the catch falls back
                            // to an empty label.
                            tempChannel = MDRExceptionalListChannelTemplateForAudit[tempNO];
                        }
                        catch (Exception ex)
                        {
                            tempChannel = string.Empty;
                        }
                    }
                    string tempTerminalType = string.Empty;
                    if (MDRExceptionalListTerminalTypeTemplateForAudit != null && MDRExceptionalListTerminalTypeTemplateForAudit.Any())
                    {
                        try
                        {
                            tempTerminalType = MDRExceptionalListTerminalTypeTemplateForAudit[tempNO];
                        }
                        catch (Exception ex)
                        {
                            tempTerminalType = string.Empty;
                        }
                    }
                    // Yields, for example, "MDR Exp Template {terminal type}  MDRValue for
                    // {channel} Channel", using the labels found above or empty text.
                    item.FieldName = $"MDR Exp Template {tempTerminalType}  {tempField} for {tempChannel} Channel";
                    // Rule orders are pipe-separated rule numbers turned into names by
                    // GetRuleOrderName.
                    if (tempField == "RuleOrder")
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            item.FieldNewValue = GetRuleOrderName(item.FieldNewValue);
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = GetRuleOrderName(item.FieldOldValue);
                        }
                    }
                }
                else if (item.FieldName.StartsWith("MerchantMDRExceptional["))
                {
                    // The same index parsing applies to exceptional MDR rows, with labels drawn
                    // from the non-template lists.
                    int indexFrom = item.FieldName.IndexOf("[") + 1;
                    int indexTo = item.FieldName.IndexOf("]", indexFrom);
                    string tempString = item.FieldName.Substring(indexFrom, indexTo - indexFrom);
                    string tempField = item.FieldName.Substring(indexTo + 2);
                    int tempNO = 0;
                    int.TryParse(tempString, out tempNO);
                    string tempChannel = string.Empty;
                    if (MDRExceptionalListChannelForAudit != null && MDRExceptionalListChannelForAudit.Any())
                    {
                        try
                        {
                            tempChannel = MDRExceptionalListChannelForAudit[tempNO];
                        }
                        catch (Exception ex)
                        {
                            tempChannel = string.Empty;
                        }
                    }
                    string tempTerminalType = string.Empty;
                    if (MDRExceptionalListTerminalTypeForAudit != null && MDRExceptionalListTerminalTypeForAudit.Any())
                    {
                        try
                        {
                            tempTerminalType = MDRExceptionalListTerminalTypeForAudit[tempNO];
                        }
                        catch (Exception ex)
                        {
                            tempTerminalType = string.Empty;
                        }
                    }
                    // The row number is shown one-based, MDRValue is renamed to Percent and
                    // MDRFlat to Flat; other field names pass through unchanged.
                    item.FieldName = $"Merchant MDR Exceptional {tempTerminalType} number {tempNO+1} field {(tempField == "MDRValue" ? "Percent" : tempField == "MDRFlat" ? "Flat" : tempField)} for {tempChannel} Channel";
                    if (tempField == "RuleOrder")
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            item.FieldNewValue = GetRuleOrderName(item.FieldNewValue);
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = GetRuleOrderName(item.FieldOldValue);
                        }
                    }
                }
                else if (item.FieldName.StartsWith("MerchantMDRListData["))
                {
                    // The MDR list uses a fixed 16-slot layout: index / 4 picks the terminal type
                    // and index % 4 picks the MDR type. Index 6 gives DynamicIPOS with Inter, and
                    // index 16 or more leaves both as 0.
                    int indexFrom = item.FieldName.IndexOf("[") + 1;
                    int indexTo = item.FieldName.IndexOf("]", indexFrom);
                    string tempString = item.FieldName.Substring(indexFrom, indexTo - indexFrom);
                    string tempField = item.FieldName.Substring(indexTo + 2);
                    int tempNO = 0;
                    int.TryParse(tempString, out tempNO);
                    TerminalTypes tempTerminalType = 0;
                    if (tempNO >= 0 && tempNO <= 3)
                    {
                        tempTerminalType = TerminalTypes.FixedIPOS;
                    }
                    else if(tempNO >= 4 && tempNO <= 7)
                    {
                        tempTerminalType = TerminalTypes.DynamicIPOS;
                    }
                    else if (tempNO >= 8 && tempNO <= 11)
                    {
                        tempTerminalType = TerminalTypes.WLPOS;
                    }
                    else if (tempNO >= 12 && tempNO <= 15)
                    {
                        tempTerminalType = TerminalTypes.FLPOS;
                    }
                    MDRTypes tempMDRType = 0;
                    switch (tempNO)
                    {
                        case 0:
                        case 4:
                        case 8:
                        case 12:
                            tempMDRType = MDRTypes.Domestic;
                            break;
                        case 1:
                        case 5:
                        case 9:
                        case 13:
                            tempMDRType = MDRTypes.Intra;
                            break;
                        case 2:
                        case 6:
                        case 10:
                        case 14:
                            tempMDRType = MDRTypes.Inter;
                            break;
                        case 3:
                        case 7:
                        case 11:
                        case 15:
                            tempMDRType = MDRTypes.AMEX;
                            break;
                        default:
                            break;
                    }
                    // Both enum values are printed by name, or as "0" when no member has value 0.
                    item.FieldName = $"Merchant MDR  {tempTerminalType.ToString()} field {(tempField == "MDRValue" ? "Percent" : tempField == "MDRFlat" ? "Flat" : tempField)} for {tempMDRType.ToString()} Channel";
                }
                else if (item.FieldName.StartsWith("MerchantDocuments["))
                {
                    // Document paths use the same index parsing, and the file name is taken from
                    // MerchantDocumentsListForAudit at that position.
                    int indexFrom = item.FieldName.IndexOf("[") + 1;
                    int indexTo = item.FieldName.IndexOf("]", indexFrom);
                    string tempString = item.FieldName.Substring(indexFrom, indexTo - indexFrom);
                    string tempField = item.FieldName.Substring(indexTo + 2);
                    int tempNO = 0;
                    int.TryParse(tempString, out tempNO);
                    string tempFileName = string.Empty;
                    if (MerchantDocumentsListForAudit != null && MerchantDocumentsListForAudit.Any())
                    {
                        try
                        {
                            tempFileName = $"File Name: [{MerchantDocumentsListForAudit[tempNO]}]";
                        }
                        catch (Exception ex)
                        {
                            tempFileName = string.Empty;
                        }
                    }
                    // For example, MerchantDocuments[1].FilePath with files ["a.pdf", "b.pdf"]
                    // becomes "Merchant Documents number 2 File Name: [b.pdf] Field Name:
                    // FilePath", the form ComposeAuditData later reads.
                    item.FieldName = $"Merchant Documents number {++tempNO} {tempFileName} Field Name: {tempField}";
                }
            }

            // The input list is returned after in-place changes, so callers holding it see the
            // localized entries.
            return model;
        }

        /// <summary>
        /// Splits on '|' and prefixes each rule's enum name with "&gt;&gt;&gt;", so "1|3" gives
        /// "&gt;&gt;&gt;" plus rule 1's name, then "&gt;&gt;&gt;" plus rule 3's name. A part that
        /// is not an integer makes int.Parse throw.
        /// </summary>
        public string GetRuleOrderName(string value)
        {
            string result = String.Empty;
            if (!String.IsNullOrWhiteSpace(value))
            {
                List<int> tempRule = value.Split('|').Select(int.Parse).ToList();
                if (tempRule != null && tempRule.Any())
                {
                    foreach (var item in tempRule)
                    {
                        result += ">>>" + ((MDRExpRules)item).ToString();
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
