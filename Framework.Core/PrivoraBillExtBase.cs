/*
 * Runs one request and returns one response, choosing between executing the request now and saving
 * it as a pending approval request for a permitted user to decide on. When approval or auditing is
 * switched on, a subclass loads the stored state through FillCurrentDataForAudit.
 * GetChangingForAudit compares that state with the incoming request, and LocalizationDataAudit
 * rewrites the raw property paths and ids into readable labels and names. SaveApprovalPipeline
 * stores the serialized request together with that change list, and exceptions thrown inside
 * ExecuteOperation's try block become a failed response carrying the exception message. Separate
 * helpers record audit actions grouped by session and send new or reset user credentials by email
 * and SMS.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.ApprovalPipelineMessages;
using Framework.Definitions;
using Framework.Definitions.PrivoraBill;
using Framework.Manager;
using KellermanSoftware.CompareNetObjects;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Framework.Core
{
    /// <summary>
    /// T is the request type and R the response type. Both need a parameterless constructor because
    /// ExecuteOperation creates a fresh R and GetChangingForAudit falls back to a blank T. The
    /// public flags and lists below are instance state that ExecuteOperation only reads during the
    /// approval decision. They must already hold their values by the time that decision is made,
    /// which is after ValidateRequest, ValidateRequestParam, BeforeExecute and FillPipelineData
    /// have run.
    /// </summary>
    public abstract class PrivoraBillExtBase<T, R> : SOLRANEXOperationBase<T, R>
          where T : PrivoraBillExtRequestBase, new()
          where R : PrivoraBillExtResponseBase, new()
    {
        public virtual bool AllowAnonymous { get; set; }
        /// <summary>
        /// GetSystemMode passes this merchant to ValidateSystemMode, so it should be set before
        /// ExecuteOperation reaches that step.
        /// </summary>
        public virtual Merchant RequestMerchant { get; set; }
        public virtual bool IsBackgroundTask { get; set; }
        /// <summary>
        /// The acting user. ExecuteOperation only reads it. When it is null, or has no BankId, the
        /// approval check is skipped and the request is not routed to the pipeline by the BankId
        /// rule. A null profile also means no audit log is written.
        /// </summary>
        public UserProfile profile;
        public bool IsContinueExecution { get; set; }
        /// <summary>
        /// ExecuteOperation sets this to English on every call before it picks the thread culture.
        /// </summary>
        protected CUBELang RequestLanguage { get; set; }

        //مؤشر السماح بالمرور بمراحل الموافقة
        public virtual bool IsAllowPipeline { get; set; }
        //مؤشر السماح بالتدقيق
        public virtual bool IsAllowAudit { get; set; }

        //مؤشر إذا تم الموافقة ضمن التدقيق فيمر للعرض على أنه معلق وينتظر الموافقة
        public virtual bool IsPipeline { get; set; }

        /// <summary>
        /// Filled by GetChangingForAudit inside ExecuteOperation, and it can be replaced through
        /// SaveAuditLogData. Whether it is empty decides if a pipeline request is saved or rejected
        /// with NoAnyChangeInRequest. It is also serialized into the approval row as the old-data
        /// comparison.
        /// </summary>
        public virtual List<DataAudit> DataAuditChangeList { get; set; }

        //رقم البنك للعمليات التي ليست لها كيانات 
        public virtual long? BankIdForAudit { get; set; }
        /// <summary>
        /// Both values are stored as integers on the approval row. PipelineAction also changes how
        /// changes are filtered (AddEntity keeps only non-empty new values) and whether
        /// localization runs (DeleteEntity skips it).
        /// </summary>
        public PipelineOperations PipelineOperation { get; set; }
        /// <summary>
        /// Compared by name against the values in GetChangingForAudit and LocalizationDataAudit, so
        /// it must be set before either method runs.
        /// </summary>
        public PipelineActions PipelineAction { get; set; }
        //العملية المطلوب اذن عرضها لتنفيذ العملية
        public PipelineOperations PermisionForApproved { get; set; }
        /// <summary>
        /// Copied as-is into ApprovalPipeline.MagicField. SaveAuditLogData overwrites it when given
        /// a non-blank value.
        /// </summary>
        public string PipelineMagicField { get; set; }
        //قائمة المحتوى الاصلي في حال كان اسم الحقل يمثل متغيرات في قائمة
        public List<string> MDRExceptionalListChannelForAudit { get; set; }
        /// <summary>
        /// These lists are read by element position. Entry i names the channel or terminal type for
        /// element i of the matching MerchantMDRExceptional or MerchantMDRExpTemplate list, and the
        /// entry is used only to build the readable field label. A missing entry, or an index past
        /// the end, gives an empty name.
        /// </summary>
        public List<string> MDRExceptionalListTerminalTypeForAudit { get; set; }
        public List<string> MDRExceptionalListChannelTemplateForAudit { get; set; }
        public List<string> MDRExceptionalListTerminalTypeTemplateForAudit { get; set; }
        /// <summary>
        /// Entry i names the file at MerchantDocuments[i] in the audit label. An index past the end
        /// falls back to no file name.
        /// </summary>
        public List<String> MerchantDocumentsListForAudit { get; set; }
        /// <summary>
        /// The stored state that the request is compared against. When it is null,
        /// GetChangingForAudit compares against a blank T instead, so every populated request
        /// property shows up as a change from an empty value.
        /// </summary>
        public T CurrentDataForAudit { get; set; }

        /// <summary>
        /// Only CUBELang.Ar maps to the Arabic culture constant; every other language value,
        /// including the default, gets the English culture.
        /// </summary>
        protected System.Globalization.CultureInfo GetCulture(CUBELang lang)
        {
            if (lang == CUBELang.Ar)
            {
                return new CultureInfo(MwServerConstants.ArCulture);
            }
            return new CultureInfo(MwServerConstants.EnCulture);
        }

        /// <summary>
        /// Steps run in a fixed order: authorization, culture, validation, the BeforeExecute hook,
        /// pipeline data, the audit snapshot and diff, the approver check, the system mode check,
        /// then either execution or saving to the pipeline, and finally the audit log. A failure at
        /// any step after CheckAuthorizationType skips the remaining steps and yields a response
        /// with Success false.
        /// </summary>
        public override R ExecuteOperation(T request)
        {
            // A fresh response is created per call, so fields such as PipelineId start at their
            // defaults unless a step below sets them.
            R response = new R();
            RequestLanguage = CUBELang.En;

            // This call sits outside the try block, so anything it throws reaches the caller
            // directly instead of becoming a failed response.
            CheckAuthorizationType(request);

            try
            {
                // RequestLanguage was just set to English, so the thread culture here is always
                // the English culture constant.
                Thread.CurrentThread.CurrentCulture = this.GetCulture(RequestLanguage);

                // Validation runs before BeforeExecute and before any audit work, so an invalid
                // request never reaches the comparison or the database helpers below.
                ValidateRequest(request);
                ValidateRequestParam(request);
                BeforeExecute(request, response);



                // Runs before the pipeline and audit flags are read, giving subclasses a place to
                // set PipelineOperation, PipelineAction and the flags for this request.
                FillPipelineData(request);

                if (IsAllowPipeline || IsAllowAudit)
                {
                    // The snapshot has to be loaded before the diff, because GetChangingForAudit
                    // reads CurrentDataForAudit and otherwise compares against a blank T. In that
                    // case every filled request field is reported as new.
                    FillCurrentDataForAudit(request);

                    // The diff is computed even when only auditing is on, because SaveAuditLogData
                    // and the pipeline branch both rely on DataAuditChangeList.
                    DataAuditChangeList = GetChangingForAudit(request);
                }

                // المستخدام النظام أو من يملك الأذن ال المطلوبة لللاعتماد
                bool isAproved = profile?.BankId != null ? CheckUserPermisionToApproval(profile) : false;

                //إذا كانت التطبيق تعمل بمسار الموافقة
                //وللمستخدم ليس من بنك النظام او لا يقوم بالموافقة
                //نجعل قيمة بمرور بمسار الموافقة = صواب
                if (IsAllowPipeline && profile?.BankId != null && !isAproved)
                {
                    // Only ever set to true here, never back to false. A value already true from a
                    // subclass or an earlier step stays in force, even for an approver.
                    IsPipeline = true;
                }

                //اعادة قراءة حالة النظام
                GetSystemMode();

                // تنفيذ العملية
                if (!IsPipeline)
                {
                    // The direct path runs Execute and then AfterExecute; the pipeline branch
                    // below calls neither.
                    Execute(request, response);
                    AfterExecute(request, response);
                }
                else
                {
                    // CheckUserPermisionToApproval returns true only for system users and master
                    // agents, so this condition is false exactly when the user is an approver. In
                    // that case nothing is executed and nothing is saved. For anyone else, a
                    // non-empty change list is saved as a pending request and an empty one raises
                    // NoAnyChangeInRequest. The else belongs to the inner if.
                    if (profile == null ||
                     (profile.UserType != SystemUserType.SystemUsers.ToString() &&
                     profile.UserType != SystemUserType.MasterAgent.ToString()) || !isAproved)
                        if (DataAuditChangeList?.Any() == true)
                        {
                            // The new approval row id is returned to the caller on the response so
                            // the pending request can be tracked.
                            response.PipelineId = SaveApprovalPipeline(request, profile);
                        }
                        else
                            throw new SOLRANEXBusinessException(MwServerConstants.NoAnyChangeInRequest);
                }

                //نضيف رسائل التدقيق على اية عملية
                if (IsAllowAudit && !isAproved && profile != null)
                {
                    // The audit entry is written only for a non-approver with a profile, after
                    // either execution or pipeline saving. It receives the pipeline id, which is
                    // filled only when the request went to the pipeline.
                    SaveAuditLogData(request, profile, response.PipelineId, false);
                }

            }
            catch (SOLRANEXNotAuthorizedException ex)
            {
                // The four handlers behave the same way: they log the exception and copy its
                // message into a response with Success false. Specific exception types come first,
                // so the general Exception handler only catches the rest.
                LogManager.LogException(ex, 0, null);
                response.Success = false;
                response.Message = ex.Message;
            }
            catch (SOLRANEXBusinessException ex)
            {
                LogManager.LogException(ex, 0);
                response.Success = false;
                response.Message = ex.Message;
            }
            catch (SOLRANEXSystemException ex)
            {
                LogManager.LogException(ex, 0);
                response.Success = false;
                response.Message = ex.Message;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                response.Success = false;
                response.Message = ex.Message;
            }
            // The response is returned even after a failure. Callers must check Success rather
            // than expect an exception, except for anything thrown by CheckAuthorizationType.
            return response;
        }
        /// <summary>
        /// Skips the check entirely when CheckSystemMode is false. Otherwise it validates with
        /// English text and the request merchant, and a failure there propagates like any other
        /// step in ExecuteOperation.
        /// </summary>
        protected void GetSystemMode()
        {
            if (CheckSystemMode)
                ValidateSystemMode(CUBELang.En, RequestMerchant);
        }

        /// <summary>
        /// Each optional argument, when supplied, replaces the instance value that a later save
        /// reads. A non-blank magicField replaces PipelineMagicField, a non-null list replaces
        /// DataAuditChangeList, and a non-null bankId replaces BankIdForAudit. Null or blank
        /// arguments leave the current values unchanged.
        /// </summary>
        protected void SaveAuditLogData(

                T request, UserProfile currentProfile, long? pipeLineId, bool isApprover = true,
        string magicField = null, List<DataAudit> dataAuditChangeList = null, long? bankId = null)
        {
            #region for partial

            if (!string.IsNullOrWhiteSpace(magicField))
                PipelineMagicField = magicField;

            if (dataAuditChangeList != null)
                DataAuditChangeList = dataAuditChangeList;

            if (bankId != null)
                BankIdForAudit = bankId;
            #endregion
        }

        private string ComposeAuditMessage(bool isApprover, string userName, string operation)
        {
            return string.Format(PipeLineActionsConstants.AuditActionMessage, isApprover ? "Approver" : "Maker", userName, operation);
        }

        /// <summary>
        /// Groups all actions of one session under one audit record. When the session id is given
        /// and an action already exists for it, that action's AuditId is reused. A blank session
        /// id, or one with no existing action, saves userAudit as a new audit first. The action is
        /// always saved last, linked to the chosen id.
        /// </summary>
        protected static void SaveAuditActionData(string requestSessionId, string userAuditSessionId, Audit userAudit, AuditactionLog userAction)
        {
            var auditId = 0;

            if (!string.IsNullOrWhiteSpace(userAuditSessionId))
            {
                var existedAction = AuditsDBHelper.GetAuditActionsBySessionIdSelectOne(userAuditSessionId);
                if (existedAction != null)
                    auditId = existedAction.AuditId;
                else
                    auditId = AuditsDBHelper.SaveAudit(userAudit);
            }
            else auditId = AuditsDBHelper.SaveAudit(userAudit);
            // The audit id must be set before saving the action, because the action row points at
            // its parent audit record.
            userAction.AuditId = auditId;
            AuditActionLogDBHelper.SaveAuditActionLog(userAction);
        }

        /// <summary>
        /// Sends the credentials of a new or reset user by email and/or SMS, depending on
        /// NotificationMethod and per-bank configuration. The return value reflects only the email
        /// send. It stays true when no email is attempted, and SMS sending does not change it.
        /// </summary>
        protected bool CheckSendNotificationWithUserUpdates(string bankName, string roleName, string fullName, string userName, string Password, string Email, string Phone, long bankId, bool isUserCreation = true, int? NotificationMethod = null)
        {
            var excuteResult = true;



            bool isSendEmail = false;
            // With the Email method, sending depends on the bank's SendEmailWithPassword setting.
            // A missing or non-boolean value fails TryParse and leaves isSendEmail false. Both and
            // Alwayse always send, and any other value, including null, sends nothing.
            if (NotificationMethod == (int)Common.Constants.NotificationMethods.Email)
            {
                bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailWithPassword, bankId), out isSendEmail);
            }
            else if (NotificationMethod == (int)Common.Constants.NotificationMethods.Both
                || NotificationMethod == (int)Common.Constants.NotificationMethods.Alwayse)
            {
                isSendEmail = true;
            }


            if (isSendEmail)
            {
                #region email


                string EmailBody = string.Empty,
                          EmailSubject = string.Empty,
                          SystemName = Common.Constants.Resources.SOLRANEX_App_GlobalResources.SystemNameForEmailTemplate;

                // One notification object feeds both the body and subject templates, so the same
                // name, password, bank and role values are substituted into each.
                NotificationObject notification = new NotificationObject
                {
                    FullName = fullName,
                    UserName = userName,
                    Password = Password,
                    BankName = bankName,
                    UserRoleName = roleName,
                    SystemName = SystemName
                };


                // User creation and password reset read different body and subject templates.
                // Apart from that the two branches are identical: a blank template is sent
                // unchanged rather than filled in.
                if (isUserCreation)
                {
                    EmailBody = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationBodyEmailTemplate, bankId);
                    if (!String.IsNullOrWhiteSpace(EmailBody))
                    {
                        EmailBody = EmailBody.ReplaceMailTemplete(notification);
                    }

                    EmailSubject = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationSubjectEmailTemplate, bankId);
                    if (!String.IsNullOrWhiteSpace(EmailSubject))
                    {
                        EmailSubject = EmailSubject.ReplaceMailTemplete(notification);
                    }

                    // The email send result becomes the method's result. A failed email makes the
                    // method return false.
                    excuteResult = SendEmail(Email, EmailSubject, EmailBody, true, null, string.Empty, bankId, null, true);
                }
                else
                {
                    EmailBody = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserResetPasswordBodyEmailTemplate, bankId);
                    if (!String.IsNullOrWhiteSpace(EmailBody))
                    {
                        EmailBody = EmailBody.ReplaceMailTemplete(notification);
                    }

                    EmailSubject = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserResetPasswordSubjectEmailTemplate, bankId);
                    if (!String.IsNullOrWhiteSpace(EmailSubject))
                    {
                        EmailSubject = EmailSubject.ReplaceMailTemplete(notification);
                    }

                    excuteResult = SendEmail(Email, EmailSubject, EmailBody, true, null, string.Empty, bankId, null, true);
                }
                #endregion
            }

            bool isSendSMS = false;
            // The SMS decision follows the same rule as email: the SMS method depends on the
            // SendSMSWithPassword setting, and Both or Alwayse always send.
            if (NotificationMethod == (int)Common.Constants.NotificationMethods.SMS)
            {
                bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendSMSWithPassword, bankId), out isSendSMS);
            }
            else if (NotificationMethod == (int)Common.Constants.NotificationMethods.Both
                || NotificationMethod == (int)Common.Constants.NotificationMethods.Alwayse)
            {
                isSendSMS = true;
            }


            if (isSendSMS)
            {
                if (isUserCreation)
                {
                    // An empty phone number skips the SMS silently, and the return value is
                    // unaffected.
                    if (!String.IsNullOrEmpty(Phone))
                    {
                        string sendSMSTemplate = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserCreationSendSMSMessage, bankId);
                        // Two texts are built from the same template: the real one carrying the
                        // password, and a copy where the password is replaced by the same number
                        // of asterisks. For a 4-character password the copy shows "****". The
                        // creation template takes the user name and password; the reset template
                        // below takes only the password.
                        SendSmsAsync(Phone, string.Format(sendSMSTemplate, userName, Password),
                            string.Format(sendSMSTemplate, userName, new String('*', Password.Length)), 0, bankId);

                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(Phone))
                    {
                        string sendSMSTemplateForResetPassword = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserNewPasswordSendSMSMessage, bankId);
                        SendSmsAsync(Phone, string.Format(sendSMSTemplateForResetPassword, Password),
                            string.Format(sendSMSTemplateForResetPassword, new String('*', Password.Length)), 0, bankId);
                    }
                }
            }
            // True unless an attempted email send returned false.
            return excuteResult;
        }

        private static int UpdateUserStatus(int userId)
        {
            var user = UserProfileDBHelper.GetUserProfile(userId);
            int result = 0;
            if (user != null)
            {
                user.LastActivityDate = DateTime.Now;
                result = UserProfileDBHelper.SaveUserProfile(user);
            }
            return result;
        }

        /// <summary>
        /// حفظ العملية في قائمة الاعتماد لتم الموافقة على العملية من قبل بنك النظام
        /// و كذلك لاعطاء إشارة للسيرفر ليتم القيام بمراقبة القيام بالعملية
        /// </summary>
        /// <param name="request"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public long SaveApprovalPipeline(T request, UserProfile profile)
        {
            // Stores the whole request as JSON so it can be replayed once approved. The row starts
            // as Pending, with the maker's user id, the current operation and action, the magic
            // field and the serialized change list (null when none was computed). A profile
            // without a BankId is stored with bank 0.
            return ApprovalPipelineDBHelper.SaveApprovalPipeline(new ApprovalPipeline
            {
                BankId = profile.BankId.GetValueOrDefault(),
                MakerId = profile.UserId,
                SerializedRequest = JsonConvert.SerializeObject(request),
                Status = (int)PipelineStatus.Pending,
                ActionType = (int)PipelineAction,
                CreationDate = DateTime.Now,
                OperationType = (int)PipelineOperation,
                MagicField = PipelineMagicField,
                OldDataUpdateSerialized = DataAuditChangeList == null ? null : JsonConvert.SerializeObject(DataAuditChangeList)
            });

        }
        /// <summary>
        /// التحقق من امكانية المستخدم الموافقة على العملية من قائمة الاعتماد
        /// </summary>
        /// <param name="currentUser"></param>
        /// <returns></returns>
        public bool CheckUserPermisionToApproval(UserProfile currentUser)
        {
            // Returns true only for a SystemUsers or MasterAgent user who has an approval-module
            // access row whose PipelineOperation equals PermisionForApproved. Any other user type,
            // or a user with no access rows, gets false.
            var canAppove = false;
            if (currentUser.UserType == SystemUserType.SystemUsers.ToString() ||
                currentUser.UserType == SystemUserType.MasterAgent.ToString())
            {
                var approvalModulesForCurrentUser = ApprovalModuleAccessDBHelper.GetApprovalModuleAccessByUserId(currentUser.UserId);
                if (approvalModulesForCurrentUser != null && approvalModulesForCurrentUser.Any())
                {
                    canAppove = approvalModulesForCurrentUser
                        .Any(s => s.PipelineOperation == (int)this.PermisionForApproved);
                }

            }
            return canAppove;


        }

        /// <summary>
        /// في العمليات التي تريد الحصول على بيانات المقارنة مع بيانات اخرى قبل التحديث تجب اعادة القراءة في هذه التابع 
        /// </summary>
        public virtual void FillCurrentDataForAudit(T request)
        {

        }

        /// <summary>
        /// يقوم بحساب الفروقات و تعبئتها في قائمة التدقيق الخاصة بالتعديل على الكيان
        /// يجب ان يكون قد تم تعبئة قيمة في الخصائص  
        /// CurrentDataForAudit
        /// </summary>
        public List<DataAudit> GetChangingForAudit(T requestPipline, bool notAllowLocalization = false)
        {
            // Without a snapshot, a blank T is used, so for a new entity every set request
            // property becomes an old-empty or new-value change.
            T oldData = this.CurrentDataForAudit;
            if (oldData == null)
                oldData = new T();

            // MaxDifferences is raised to int.MaxValue so the comparison reports every differing
            // property instead of stopping at the library's default limit.
            var logic = new CompareLogic() { Config = new ComparisonConfig() { MaxDifferences = int.MaxValue } };
            var result = logic.Compare(oldData, requestPipline);

            var differenceList = result.Differences;
            // Technical or sensitive properties are dropped by their comparison path: session and
            // user ids, passwords, timestamps, and the internal ids or rule flags inside the
            // indexed MDR, template and document lists. The library reports null values as the
            // text "(null)", and the Select turns that text into an empty string so the emptiness
            // checks below work.
            List<DataAudit> changes = differenceList.Where(s => s.PropertyName != "SessionId")
                .Where(s => s.PropertyName != "RegisterUserByMobile")
                .Where(s => s.PropertyName != "PipelineParentId")
                .Where(s => s.PropertyName != "Password")
                .Where(s => s.PropertyName != "CurrentUserId")
                .Where(s => s.PropertyName != "AuditLogSessionId")
                .Where(s => s.PropertyName != "RequestIp")
                .Where(s => s.PropertyName != "UserId")
                .Where(s => s.PropertyName != "MerchantmVisaAccount.IsMerchant")
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRListData[") && s.PropertyName.Contains($"].MerchantSettlement_Id")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRListData[") && s.PropertyName.Contains($"].TerminalTypeId")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRListData[") && s.PropertyName.Contains($"].Id")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExpTemplate[") && s.PropertyName.Contains($"].Id")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExpTemplate[") && s.PropertyName.Contains($"].MerchantSettlementId")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExpTemplate[") && s.PropertyName.Contains($"].TerminalTypeId")))
                .Where(s => s.PropertyName != "Merchant.BankMDRTemplateId")
                .Where(s => s.PropertyName != "Merchant.CreationDate")
                .Where(s => s.PropertyName != "Merchant.LastUpdateDate")
                .Where(s => s.PropertyName != "Merchant.Terminals")
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].IsBinRule")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].IsSeasonalRule")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].IsAmountRule")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].IsMIDRule")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].IsMCCRule")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].RuleOrder")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].Id")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].MerchantMDRExpTemplateId")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantMDRExceptional[") && s.PropertyName.Contains($"].TerminalTypeId")))
                .Where(s => s.PropertyName != "OldPassword")
                .Where(s => s.PropertyName != "NewPassword")
                .Where(s => s.PropertyName != "ConfirmPassword")
                .Where(s => !(s.PropertyName.StartsWith($"MerchantDocuments[") && s.PropertyName.Contains($"].DocumentId")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantDocuments[") && s.PropertyName.Contains($"].MerchantRefID")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantDocuments[") && s.PropertyName.Contains($"].CreationDate")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantDocuments[") && s.PropertyName.Contains($"].LastUpdateDate")))
                .Where(s => !(s.PropertyName.StartsWith($"MerchantDocuments[") && s.PropertyName.Contains($"].FileName")))

                .Select(s => new DataAudit
                {
                    FieldName = s.PropertyName,
                    FieldOldValue = s.Object1Value != "(null)" ? s.Object1Value : string.Empty,
                    FieldNewValue = s.Object2Value != "(null)" ? s.Object2Value : string.Empty
                }).ToList();




            // For AddEntity, only fields with a non-blank new value count. For other actions, a
            // field is dropped only when both the old and the new value are blank.
            if (changes != null && changes.Any())
            {
                //استثناء القيم الغير موجودة إذا كانت العملية هي اضافة كيان
                if (this.PipelineAction == PipelineActions.AddEntity)
                    changes = changes.Where(s => !string.IsNullOrWhiteSpace(s.FieldNewValue)).ToList();
                else
                    changes = changes
                        .Where(s => !string.IsNullOrWhiteSpace(s.FieldNewValue) || !string.IsNullOrWhiteSpace(s.FieldOldValue))
                        .ToList();

                // A latitude change is ignored when the new value has at least 16 characters and
                // occurs inside the old one. For example, old "33.513800000000012" and new
                // "33.5138000000000" differ only in extra trailing digits, so the change is
                // removed.
                var lat = changes.FirstOrDefault(s => s.FieldName == "Merchant.Lat");
                if (lat != null && !string.IsNullOrWhiteSpace(lat.FieldOldValue)
                    && !string.IsNullOrWhiteSpace(lat.FieldNewValue)
                    && lat.FieldNewValue.Length >= 16
                    && lat.FieldOldValue.Contains(lat.FieldNewValue)
                    )
                    changes.Remove(lat);
                // The same trailing-precision rule is applied to Merchant.Lang.
                var lang = changes.FirstOrDefault(s => s.FieldName == "Merchant.Lang");
                if (lang != null && !string.IsNullOrWhiteSpace(lang.FieldOldValue)
                    && !string.IsNullOrWhiteSpace(lang.FieldNewValue)
                    && lang.FieldNewValue.Length >= 16
                    && lang.FieldOldValue.Contains(lang.FieldNewValue))
                    changes.Remove(lang);
            }




            // Callers that need the raw property paths and values pass notAllowLocalization as
            // true.
            return notAllowLocalization ? changes : LocalizationDataAudit(changes);
        }
        /// <summary>
        /// التوطين لملف التدقيق
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private List<DataAudit> LocalizationDataAudit(List<DataAudit> model)
        {
            // Items are changed in place and the same list is returned. A null or empty list comes
            // back unchanged.
            if (model == null || !model.Any())
                return model;

            //إذا كانت العملية حذف لا حاجة لتوطين القيم
            if (this.PipelineAction == PipelineActions.DeleteEntity)
                return model;

            //Loading Culture resources
            ResourceManager resourceDataAuditManager = new ResourceManager(typeof(Common.Constants.Resources.DataAuditFields));
            foreach (DataAudit item in model)
            {
                //البحث عن الحقل في جدول الملف
                var fieldName = resourceDataAuditManager.GetString(item.FieldName);
                // fieldName now holds the resource text, so each branch below compares it against
                // the DataAuditFields property for the same field.
                if (fieldName != null)
                {
                    //وتعديل القيم المترجمة
                    item.FieldName = fieldName;
                    long tempId;

                    //لتحويل قيمة البنك الى اسمه البنك
                    if (fieldName == Common.Constants.Resources.DataAuditFields.BankId.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.Terminal_BankId.ToString())
                    {
                        // Only values that parse to an id above zero are looked up. An unknown id,
                        // a zero or non-numeric text is left as it was. The same pattern is used
                        // by the country, state, terminal, merchant, branch and currency branches.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId)
                            && tempId > 0)
                        {
                            Bank bank = BankDBHelper.GetBank(tempId);
                            if (bank != null)
                            {
                                item.FieldNewValue = bank.Name;
                            }
                        }


                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId)
                            && tempId > 0)
                        {
                            Bank bank = BankDBHelper.GetBank(tempId);
                            if (bank != null)
                            {
                                item.FieldOldValue = bank.Name;
                            }
                        }

                    }
                    //تعديل قيمة الكود و الرقم التعريفي للتاجر دون كسور
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_MerchantId.ToString())
                    {
                        // Drops any fractional part with decimal.Parse and Math.Floor, so
                        // "12345.00" becomes "12345". Text that is not a number makes
                        // decimal.Parse throw.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            item.FieldNewValue = Math.Floor(decimal.Parse(item.FieldNewValue)).ToString();
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = Math.Floor(decimal.Parse(item.FieldOldValue)).ToString();
                        }
                    }
                    //تعديل قيمة نوع متغير ليست المستخدمين ضمن الجدول الاسم
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.UserRole.ToString())
                    {
                        // The SystemUserType lookup is loaded once for this field. A value that
                        // matches no lookup entry keeps its raw text.
                        var userType = LookupDBHelper.GetLookup(LookupEntities.SystemUserType);
                        if (userType != null && userType.Any())
                        {
                            if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                            {
                                var userRoleNew = userType.FirstOrDefault(s => s.Value == item.FieldNewValue);
                                if (userRoleNew != null)
                                {
                                    item.FieldNewValue = userRoleNew.DisplayName;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                            {
                                var userRoleOld = userType.FirstOrDefault(s => s.Value == item.FieldOldValue);
                                if (userRoleOld != null)
                                {
                                    item.FieldOldValue = userRoleOld.DisplayName;
                                }
                            }
                        }
                    }

                    //تعديل قيمة الدولة من الرقم التعريفي الى الاسم
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_CountryId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId)
                            && tempId > 0)
                        {
                            // Countries and states come from the cached lists in CacheManager
                            // rather than from a database call.
                            var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == tempId);
                            if (country != null)
                            {
                                item.FieldNewValue = country.Name;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId)
                            && tempId > 0)
                        {
                            var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == tempId);
                            if (country != null)
                            {
                                item.FieldOldValue = country.Name;
                            }
                        }


                    }
                    //تعديل قيمة المدينة من الرقم التعريفي الى الاسم
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_StateId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId)
                            && tempId > 0)
                        {
                            var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == tempId);
                            if (state != null)
                            {
                                item.FieldNewValue = state.Name;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId)
                            && tempId > 0)
                        {
                            var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == tempId);
                            if (state != null)
                            {
                                item.FieldOldValue = state.Name;
                            }
                        }



                    }

                    //تعديل قيمة الحد الاعلى لرصيد قيمة الاموال الى قيمة دولارية بما فيه الفاصلة
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MaxBalanceLimit.ToString())
                    {
                        // Only values that parse to a positive decimal are reformatted to two
                        // decimals: the new value through FormatAmount, the old value through
                        // ConvertFromPiaster. Zero, negative or unparsable values are left as they
                        // are.
                        decimal amount = default(decimal);
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && decimal.TryParse(item.FieldNewValue, out amount)
                            && amount > 0M)
                        {
                            item.FieldNewValue = AmountConverter.FormatAmount(amount, 2);
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                             && decimal.TryParse(item.FieldOldValue, out amount)
                            && amount > 0M)
                        {
                            item.FieldOldValue = AmountConverter.ConvertFromPiaster(amount, 2).ToString("0.00");
                        }

                    }
                    //نعدل في حقل الطرفية إذا كانت عقدة الربط من صفتين من اسم الطرفية الى الرقم و الاسم
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.TerminalNodeId.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.Terminal_DigQRNodeId.ToString())
                    {
                        // The value is treated as a terminal id and shown as "TerminalId-Name".
                        // The id is cast to int for the lookup.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId)
                            && tempId > 0)
                        {

                            Terminal term = TerminalDBHelper.GetTerminal((int)tempId);
                            if (term != null)
                            {
                                item.FieldNewValue = $"{term.TerminalId}-{term.Name}";
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId)
                            && tempId > 0)
                        {
                            Terminal term = TerminalDBHelper.GetTerminal((int)tempId);

                            if (term != null)
                            {
                                item.FieldOldValue = $"{term.TerminalId}-{term.Name}";
                            }
                        }

                    }

                    //للتاجر الاساسي و الفرعي ي قيم الرايدية و يلية ت  في حقل تعديلالتاجر الاسم و الرقم لتبديل
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantRefId.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.PrimaryMerchantRefId.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.Merchant_MerchantParentId.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.Merchant_AggregatorId.ToString())
                    {
                        // All four merchant reference fields resolve the same way, to
                        // "MerchantId-MerchantName" of the referenced merchant.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId)
                            && tempId > 0)
                        {
                            Merchant primaryMerchant = MerchantDBHelper.GetMerchant(tempId);
                            if (primaryMerchant != null)
                            {
                                item.FieldNewValue = $"{primaryMerchant.MerchantId}-{primaryMerchant.MerchantName}";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId)
                            && tempId > 0)
                        {
                            Merchant primaryMerchant = MerchantDBHelper.GetMerchant(tempId);

                            if (primaryMerchant != null)
                            {
                                item.FieldOldValue = $"{primaryMerchant.MerchantId}-{primaryMerchant.MerchantName}";
                            }
                        }
                    }

                    //نحول قيمة الرمز ال التصنيفي للتاجر من رقم الى اسم
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_CategoryCodeId.ToString())
                    {

                        // The category code is parsed as an int with no positive check and shown
                        // as "Id-CatName" when found.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && int.TryParse(item.FieldNewValue, out var mcc))
                        {
                            MerchantCategoryCode primaryMerchant = MerchantCategoryCodeDBHelper.GetMerchantCategoryCode(mcc);
                            if (primaryMerchant != null)
                            {
                                item.FieldNewValue = $"{primaryMerchant.Id}-{primaryMerchant.CatName}";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                             && int.TryParse(item.FieldOldValue, out var mcc1))
                        {
                            MerchantCategoryCode primaryMerchant = MerchantCategoryCodeDBHelper.GetMerchantCategoryCode(mcc1);

                            if (primaryMerchant != null)
                            {
                                item.FieldOldValue = $"{primaryMerchant.Id}-{primaryMerchant.CatName}";
                            }
                        }
                    }
                    //لتحويل تسمية طريقة الاشعار
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.NotificationMethod.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantNotificationMethod.ToString())
                    {
                        // Enum.TryParse also accepts numeric text, so a stored number becomes the
                        // member name. A number with no defined member stays as digits.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && Enum.TryParse(item.FieldNewValue, out NotificationMethods notificationMethods))
                        {
                            item.FieldNewValue = notificationMethods.ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                         && Enum.TryParse(item.FieldOldValue, out NotificationMethods notificationMethods1))
                        {
                            item.FieldOldValue = notificationMethods1.ToString();
                        }
                    }
                    //لتحويل  نوع الطرفية
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Terminal_TerminalTypeId.ToString())
                    {
                        // The number is cast straight to TerminalTypes. A number with no defined
                        // member prints as its digits.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            item.FieldNewValue = ((TerminalTypes)tempId).ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                         && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            item.FieldOldValue = ((TerminalTypes)tempId).ToString();
                        }
                    }
                    //لتحويل قيمة الفرع في طرفية
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantBranchId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId)
                            && tempId > 0)
                        {
                            var branch = MerchantBranchDBHelper.GetMerchantBranch(tempId);
                            if (branch != null)
                            {
                                item.FieldNewValue = branch.MerchantName;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId)
                            && tempId > 0)
                        {
                            var branch = MerchantBranchDBHelper.GetMerchantBranch(tempId);
                            if (branch != null)
                            {
                                item.FieldOldValue = branch.MerchantName;
                            }
                        }
                    }
                    //لتحويل العملة في التاجر
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantSettlementData_SettCurrency.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId)
                            && tempId > 0)
                        {
                            var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == tempId);
                            if (currency != null)
                            {
                                item.FieldNewValue = currency.Describtion;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId)
                            && tempId > 0)
                        {
                            var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == tempId);
                            if (currency != null)
                            {
                                item.FieldOldValue = currency.Describtion;
                            }
                        }
                    }
                    //تعديل حالة المستخدم
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Status.ToString())
                    {
                        // The number is cast straight to UserStatus, and undefined numbers print
                        // as digits.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            item.FieldNewValue = ((UserStatus)tempId).ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                         && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            item.FieldOldValue = ((UserStatus)tempId).ToString();
                        }
                    }
                    //تعديل قيمة الدولة الخاصة بالتسوية الى الاسم بدلا من الرقم
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantSettlementData_SettCountry.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId)
                            && tempId > 0)
                        {
                            var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == tempId);
                            if (country != null)
                            {
                                item.FieldNewValue = country.Name;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId)
                            && tempId > 0)
                        {
                            var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == tempId);
                            if (country != null)
                            {
                                item.FieldOldValue = country.Name;
                            }
                        }
                    }
                    //تعديل قيمة نوع الحساب في التحويل البنكي
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantSettlementData_SettlementAccountType.ToString())
                    {
                        // A positive number becomes the MerchantAccountType name; zero or a
                        // negative number becomes empty text.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue)
                            && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            if (tempId > 0)
                            {
                                item.FieldNewValue = ((MerchantAccountType)tempId).ToString();
                            }
                            //يتحول نوع الحساب الى 0 في حال كان التحويل البنكي متوقف
                            // لذلك نجعل القيمة فارغة في تلك الحالة
                            else
                            {
                                item.FieldNewValue = string.Empty;
                            }

                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue)
                            && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            if (tempId > 0)
                            {
                                item.FieldOldValue = ((MerchantAccountType)tempId).ToString();
                            }
                            //نفس كشف الحقل السابق
                            else
                            {
                                item.FieldOldValue = string.Empty;
                            }
                        }
                    }

                    //اعادة فك تشفير بعض الاكواد الواردة من اداعات التدقيق
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.MerchantmVisaAccount_AccountId.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantmVisaAccount_MerchantAccountId.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantSettlementData_SettBankAccNumber.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAMerchantId.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAUser.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAPassword.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAAccessCode.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMASecretHashKey.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_UserName.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_Password.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_URL.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_MerchantName.ToString()
                        || fieldName == Common.Constants.Resources.DataAuditFields.Merchant_MerchantSecureKey.ToString())
                    {
                        // Secret fields are masked as "******" and never decrypted. The other
                        // account fields in this group are decrypted with RC4DataEncryption so the
                        // stored text is readable.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            item.FieldNewValue = IsSecretAuditField(fieldName) ? "******" : RC4DataEncryption.DecryptData(item.FieldNewValue);
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = IsSecretAuditField(fieldName) ? "******" : RC4DataEncryption.DecryptData(item.FieldOldValue);
                        }
                    }
                    // اعادة فك تشفير بيانات التاجر
                    else if (fieldName == Common.Constants.Resources.DataAuditFields.Merchant_TermsAndConditions.ToString())
                    {
                        // The terms text is decrypted with RC5DataEncryption and then
                        // HTML-decoded.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            item.FieldNewValue = WebUtility.HtmlDecode(RC5DataEncryption.DecryptData(item.FieldNewValue));
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = WebUtility.HtmlDecode(RC5DataEncryption.DecryptData(item.FieldOldValue));
                        }
                    }
                }
                //تعديل اسم العمود ضمن القوائم المتغيرة 
                //نظهر اسم العمود و تعبئة الفراغات في القائمة بما ارسل اليه من بيانات
                //العوامل الشرطية الدجنامكية كرت تخفيض عمولة الاستثناءات 
                else if (item.FieldName.StartsWith($"MerchantMDRExpTemplate["))
                {
                    // Splits a path such as "MerchantMDRExpTemplate[2].MDRValue" into the index
                    // text "2" and the field name "MDRValue". The +2 skips the "]." that follows
                    // the index. A non-numeric index leaves Index at 0.
                    var number0 = item.FieldName.IndexOf("[") + 1;
                    var number1 = item.FieldName.IndexOf("]", number0);
                    var number = item.FieldName.Substring(number0, number1 - number0);
                    var nameField = item.FieldName.Substring(number1 + 2);
                    int.TryParse(number, out var Index);
                    var nameChanel = "";
                    // An index past the end of the list throws inside the try. It is caught and
                    // gives an empty channel name. The terminal-type lookup below works the same
                    // way.
                    if (MDRExceptionalListChannelTemplateForAudit != null && MDRExceptionalListChannelTemplateForAudit.Any())
                    {
                        try
                        {
                            nameChanel = MDRExceptionalListChannelTemplateForAudit[Index];
                        }
                        catch (Exception)
                        {
                            nameChanel = "";
                        }
                    }

                    var nameterminals = "";
                    if (MDRExceptionalListTerminalTypeTemplateForAudit != null && MDRExceptionalListTerminalTypeTemplateForAudit.Any())
                    {
                        try
                        {
                            nameterminals = MDRExceptionalListTerminalTypeTemplateForAudit[Index];
                        }
                        catch (Exception)
                        {
                            nameterminals = "";
                        }
                    }

                    item.FieldName = $"MDR Exp Template {nameterminals}  {nameField} for {nameChanel} Channel";

                    // Rule order values are pipe-separated rule numbers, and GetRuleOrderName
                    // turns them into a chain of rule names.
                    if (nameField == "RuleOrder")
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
                //قائمة من عدة عوامل تستجيب للفعاليات ضمن سلسلة اجراءات تحسم العمولة 
                else if (item.FieldName.StartsWith($"MerchantMDRExceptional["))
                {

                    // Parsed the same way as the template list, but it reads the non-template
                    // channel and terminal-type lists.
                    var number0 = item.FieldName.IndexOf("[") + 1;
                    var number1 = item.FieldName.IndexOf("]", number0);
                    var number = item.FieldName.Substring(number0, number1 - number0);
                    var nameField = item.FieldName.Substring(number1 + 2);
                    int.TryParse(number, out var Index);
                    var nameChanel = "";
                    if (MDRExceptionalListChannelForAudit != null && MDRExceptionalListChannelForAudit.Any())
                    {
                        try
                        {
                            nameChanel = MDRExceptionalListChannelForAudit[Index];
                        }
                        catch (Exception)
                        {
                            nameChanel = "";
                        }
                    }

                    var nameterminals = "";
                    if (MDRExceptionalListTerminalTypeForAudit != null && MDRExceptionalListTerminalTypeForAudit.Any())
                    {
                        try
                        {
                            nameterminals = MDRExceptionalListTerminalTypeForAudit[Index];
                        }
                        catch (Exception)
                        {
                            nameterminals = "";
                        }
                    }

                    // Index is shown one-based, and MDRValue and MDRFlat are renamed. For
                    // MerchantMDRExceptional[0].MDRValue the label reads "Merchant MDR Exceptional
                    // <terminal> number 1 field Percent for <channel> Channel".
                    item.FieldName = $"Merchant MDR Exceptional {nameterminals} number {Index + 1} field {(nameField == "MDRValue" ? "Percent" : nameField == "MDRFlat" ? "Flat" : nameField)} for {nameChanel} Channel";
                    if (nameField == "RuleOrder")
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
                //قائمة عمولة  للتاجر
                else if (item.FieldName.StartsWith($"MerchantMDRListData["))
                {


                    // For "MerchantMDRListData[5].MDRFlat", "[" is at position 19. That gives
                    // index text "5" and nameField "MDRFlat".
                    var number0 = item.FieldName.IndexOf("[") + 1;
                    var number1 = item.FieldName.IndexOf("]", number0);
                    var number = item.FieldName.Substring(number0, number1 - number0);
                    var nameField = item.FieldName.Substring(number1 + 2);
                    int.TryParse(number, out var Index);
                    var nameterminals = TerminalTypes.AnyTerminal;
                    // The list is read in blocks of four entries per terminal type: 0-3 SmartPOS,
                    // 4-7 PublicQR, 8-11 VirtualPOS, 12-15 DigitalQR. Any other index keeps
                    // AnyTerminal.
                    if (Index >= 0 && Index <= 3) { nameterminals = TerminalTypes.SmartPOS; }
                    else if (Index >= 4 && Index <= 7) { nameterminals = TerminalTypes.PublicQR; }
                    else if (Index >= 8 && Index <= 11) { nameterminals = TerminalTypes.VirtualPOS; }
                    else if (Index >= 12 && Index <= 15) { nameterminals = TerminalTypes.DigitalQR; }

                    var MDRType = default(MDRTypes);
                    // Within each block, position 0 is Visa, 1 International, 2 local and 3
                    // amountOnHold. An index above 15 keeps the enum's default value.
                    switch (Index)
                    {
                        case 0:
                        case 4:
                        case 8:
                        case 12: MDRType = MDRTypes.Visa; break;
                        case 1:
                        case 5:
                        case 9:
                        case 13: MDRType = MDRTypes.International; break;
                        case 2:
                        case 6:
                        case 10:
                        case 14: MDRType = MDRTypes.local; break;
                        case 3:
                        case 7:
                        case 11:
                        case 15: MDRType = MDRTypes.amountOnHold; break;
                    }


                    // Index 5 with MDRFlat produces "Merchant MDR  PublicQR field Flat for
                    // International Channel".
                    item.FieldName = $"Merchant MDR  {nameterminals.ToString()} field {(nameField == "MDRValue" ? "Percent" : nameField == "MDRFlat" ? "Flat" : nameField)} for {MDRType.ToString()} Channel";


                }

                //قائمة ملفات التاجر
                else if (item.FieldName.StartsWith($"MerchantDocuments["))
                {
                    var number0 = item.FieldName.IndexOf("[") + 1;
                    var number1 = item.FieldName.IndexOf("]", number0);
                    var number = item.FieldName.Substring(number0, number1 - number0);
                    var nameField = item.FieldName.Substring(number1 + 2);
                    int.TryParse(number, out var Index);
                    var nameDocument = "";
                    if (MerchantDocumentsListForAudit != null && MerchantDocumentsListForAudit.Any())
                    {
                        try
                        {
                            // The file name at the same position in MerchantDocumentsListForAudit
                            // is added to the label. An index past the end leaves it out.
                            nameDocument = $"File Name: [{MerchantDocumentsListForAudit[Index]}]";
                        }
                        catch (Exception)
                        {
                            nameDocument = "";
                        }
                    }

                    // The assignment inside the interpolation turns the zero-based index into a
                    // one-based number, so MerchantDocuments[0] is labelled "number 1".
                    item.FieldName = $"Merchant Documents number {Index = Index + 1} {nameDocument} Field Name: {nameField}";
                }
            }

            return model;
        }
        /// <summary>
        /// These five fields are shown only as asterisks in the audit, while the other encrypted
        /// account fields are decrypted for display.
        /// </summary>
        private static bool IsSecretAuditField(string fieldName)
        {
            return fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAPassword.ToString()
                || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMAAccessCode.ToString()
                || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMiGSAccount_AMASecretHashKey.ToString()
                || fieldName == Common.Constants.Resources.DataAuditFields.MerchantMPGSAccount_Password.ToString()
                || fieldName == Common.Constants.Resources.DataAuditFields.Merchant_MerchantSecureKey.ToString();
        }
        /// <summary>
        /// Splits on '|' and appends "&gt;&gt;&gt;" plus the MDRExpRules name for each number. For
        /// "2|1" the result is "&gt;&gt;&gt;" + the name for 2 + "&gt;&gt;&gt;" + the name for 1.
        /// Blank input gives an empty string.
        /// </summary>
        public string GetRuleOrderName(string value)
        {
            var result = string.Empty;
            if (!string.IsNullOrWhiteSpace(value))
            {
                // Each segment goes through int.Parse, so an empty or non-numeric segment throws.
                // Inside ExecuteOperation, that exception ends up as a failed response.
                var ruleOrders = value.Split('|').Select(int.Parse).ToList();
                if (ruleOrders != null && ruleOrders.Any())
                {
                    foreach (var item in ruleOrders)
                    {
                        result = result + ">>>" + ((MDRExpRules)item).ToString();
                    }
                }
            }

            return result;

        }
    }
}
