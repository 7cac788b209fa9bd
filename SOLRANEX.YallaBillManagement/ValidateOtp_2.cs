/*
 * Completes a sign-in by checking the password and a one-time verification code. On success it
 * fills the response with the user's profile, role, a role-specific menu, merchant details, a logo
 * and a new session id. On failure it updates the user's login-trial record, locks the account
 * once the configured number of attempts is reached within a time window, and throws.
 * ValidateRequest loads UserProfile, and BeforeExecute and Execute both read it, so
 * ValidateRequest must run before them. BeforeExecute rejects bad credentials and locked, expired
 * or dormant accounts before Execute reads or changes any trial record.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.SysPrefrencesMessages;
using Common.Message.YallaBillMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SysPrefrenceModule;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using WebMatrix.WebData;

namespace SOLRANEX.YallaBillManagement
{
    public class ValidateOtp<T, R> : YallaBillOperationBase<T, R>
        where T : ValidateOtpReq, new()
        where R : ValidateOtpRes, new()
    {
        /// <summary>
        /// Read once, when the operation is constructed, as the attempt limit used by both
        /// BeforeExecute and Execute; a missing value converts to 0, and a non-numeric value throws
        /// at construction.
        /// </summary>
        int loginTrialsCounts = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LoginTrialsNumber));

        /// <summary>
        /// Returns true so the operation can run before the caller has a session, since the session
        /// id is only created inside Execute.
        /// </summary>
        public override bool AllowAnonymous
        {
            get
            {
                return true;
            }
        }

        public UserProfile UserProfile { get; set; }

        protected override void ValidateRequest(T requestParameter)
        {
            // A code is required only when the request says it has one; with HaveOTP false, an
            // empty code passes this check.
            if (string.IsNullOrWhiteSpace(requestParameter.VerificationCode) && requestParameter.HaveOTP)
                throw new SOLRANEXSystemException(UserModuleConstants.SetVerificationCode);

            // Stores the profile on the instance for BeforeExecute, Execute and GetUserLogo.
            UserProfile = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // The password is checked first, so an account's status is reported only to a caller
            // whose credentials are correct.
            if (!ValidateUser(requestParameter.UserName, requestParameter.Password))
            {
                responseParameter.Profile = null;
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
            }

            // Each of the status checks below copies the status into the response before throwing,
            // so the caller can tell which state blocked the login.
            if (UserProfile.Status == (long)UserStatus.Locked)
            {
                responseParameter.Status = UserStatus.Locked;
                throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
            }

            if (UserProfile.Status == (long)UserStatus.Expired)
            {
                responseParameter.Status = UserStatus.Expired;
                throw new SOLRANEXBusinessException(UserModuleConstants.ExpiredAccount);
            }

            if (UserProfile.Status == (long)UserStatus.Dormant)
            {
                responseParameter.Status = UserStatus.Dormant;
                throw new SOLRANEXBusinessException(UserModuleConstants.DormantAccount);
            }

            LoginTrial loginTrial = LoginTrialsDBHelper.GetLoginTrialByUserId(UserProfile.UserId);
            if (loginTrial != null && loginTrial.TrialCount >= loginTrialsCounts && responseParameter.Status == UserStatus.Locked)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Copies the password expiry days into the response only if the setting parses as a
            // long; otherwise the response keeps its default.
            string passwordExpire = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserPasswordExpiryDay);

            if (!string.IsNullOrWhiteSpace(passwordExpire) && long.TryParse(passwordExpire, out long numpasswordExpire))
                responseParameter.UserPasswordExpiryDay = numpasswordExpire;

            // Needed only by the failure branch, which counts attempts on this record.
            LoginTrial loginTrial = LoginTrialsDBHelper.GetLoginTrialByUserId(UserProfile.UserId);

            // The OTP method is read per bank, using bank id 0 when the profile has none. A value
            // of "None" lowercases to "none", which disables verification, so the success branch
            // runs whatever code was sent.
            string otpVerificationMethod = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPVerificationMethod, UserProfile.BankId.GetValueOrDefault());
            bool otpNotEnabled = !string.IsNullOrWhiteSpace(otpVerificationMethod) && otpVerificationMethod.ToLower().Equals("none");

            // A true result from this helper for this user, code and current time, or a disabled
            // OTP, leads to the success path. Anything else falls through to the attempt-counting
            // branches.
            if (LoginVerificationsDBHelper.CheckIfLoginVerfictinCodeExpired(UserProfile.UserId, 
                requestParameter.VerificationCode, System.DateTime.Now) || otpNotEnabled)
            {
                responseParameter.Profile = UserProfile;

                responseParameter.UserRole = UserProfileDBHelper.GetUserRole(UserProfile.UserId);

                responseParameter.PasswordChangedDate = WebSecurity.GetPasswordChangedDate(UserProfile.UserName);

                if (responseParameter.UserRole == SystemUserType.MerchantReportViewer.ToString() 
                    || responseParameter.UserRole == SystemUserType.MerchantUser.ToString()
                    || responseParameter.UserRole == SystemUserType.MerchantManager.ToString() || 
                    responseParameter.UserRole == SystemUserType.MerchantUserAdmin.ToString())
                {
                    int merchantId;

                    // The merchant is looked up only when the user's merchant reference renders as
                    // an integer. If it does not, the merchant ref id and name stay unset.
                    if (int.TryParse(UserProfile.MerchantRefId.ToString(), out merchantId))
                    {
                        Merchant merchant = MerchantDBHelper.GetMerchant(merchantId);
                        if (merchant != null)
                        {
                            responseParameter.MerchantRefID = merchant.MerchantRefId;
                            responseParameter.MerchantName = merchant.MerchantName;
                        }
                    }
                }
                else if (responseParameter.UserRole == SystemUserType.BranchManager.ToString())
                {
                    // Branch managers must have a branch id, because .Value throws when it is
                    // missing.
                    long branchId = UserProfile.MerchantBranchId.Value;

                    SearchMerchantBranch merchantBranch = MerchantBranchDBHelper.GetMerchantBranch(branchId);
                    if (merchantBranch != null)
                    {
                        responseParameter.MerchantRefID = ((MerchantBranch)merchantBranch).MerchantRefId;
                        responseParameter.MerchantName = merchantBranch.MerchantName;
                    }
                }
                else if (responseParameter.UserRole == SystemUserType.AcquierUser.ToString())
                {
                    // For acquirer users, the bank's saved system preference gets its date range
                    // reset to the month before now and is saved again. Both operations run
                    // anonymously because no session exists yet.
                    SysPrefrenceModule.FetchSysPrefrence fetchSysPrefrence = new SysPrefrenceModule.FetchSysPrefrence { AllowAnonymous = true };

                    FetchSysPrefrenceRes fetchSysPrefrenceRes = fetchSysPrefrence.ExecuteOperation(new FetchSysPrefrenceReq { BankId = UserProfile.BankId });

                    if (fetchSysPrefrenceRes.Success == Framework.Definitions.SuccessEnum.Success && fetchSysPrefrenceRes.Prefrence != null)
                    {
                        fetchSysPrefrenceRes.Prefrence.DateFrom = DateTime.Now.AddMonths(-1);
                        fetchSysPrefrenceRes.Prefrence.DateTo = DateTime.Now;

                        //Save Search Parameters in system parameters
                        SysPrefrenceModule.SaveSysPrefrence saveSysPrefrenceOperation = new SysPrefrenceModule.SaveSysPrefrence { AllowAnonymous = true };
                        saveSysPrefrenceOperation.ExecuteOperation(new SaveSysPrefrenceReq { SystemPrefrence = fetchSysPrefrenceRes.Prefrence });
                    }
                }

                // The menu is loaded for the role. Everything below prunes entries from this list
                // or renames them, so it must be loaded first.
                responseParameter.UserMenu = MenuDBHelper.GetUserMenu(responseParameter.UserRole);

                if (responseParameter.UserRole == SystemUserType.MerchantManager.ToString() 
                    || responseParameter.UserRole == SystemUserType.MerchantUser.ToString()
                    || responseParameter.UserRole == SystemUserType.MerchantUserAdmin.ToString()
                    || responseParameter.UserRole == SystemUserType.MerchantReportViewer.ToString())
                {
                    // The merchant loaded here drives the menu pruning below; its
                    // AggregatorAccountId, IsAggregator and bank flags are read directly.
                    Merchant merchant = MerchantDBHelper.GetMerchant(Convert.ToInt64(UserProfile.MerchantRefId));

                    responseParameter.ChildMerchantIds = MerchantDBHelper.GetChildMerchantIds(Convert.ToInt32(UserProfile.MerchantRefId));

                    // Merchants without an aggregator account lose the account summary menu entry.
                    if(merchant.AggregatorAccountId == null)
                    {
                        var aggregatorMenu = responseParameter.UserMenu.FirstOrDefault(p =>
                        p.Controller.Equals(MerchantModuleConstants.MerchantControllerName)
                        && p.Action.Equals(MerchantModuleConstants.MerchantAccountSummaryActionName) &&
                        p.Title.Equals(MerchantModuleConstants.MerchantAccountSummaryMenuTitle));

                        if (aggregatorMenu != null)
                            responseParameter.UserMenu.Remove(aggregatorMenu);
                    }

                    // Aggregator merchants also get their child aggregator ids and lose the
                    // terminal list and inventory menus. Non-aggregators lose the management,
                    // inventory, approval pipeline and aggregator settlement menus instead.
                    // Entries passed with an empty controller and action match menu items whose
                    // controller and action are empty strings.
                    if (merchant.IsAggregator)
                    {
                        responseParameter.ChildMerchantAggregatorIds = MerchantDBHelper.GetChildMerchantAggregatorIds(Convert.ToInt32(UserProfile.MerchantRefId));
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.MerchantControllerName, MerchantModuleConstants.TerminalListMenuActionName, MerchantModuleConstants.TerminalListMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, string.Empty, string.Empty, MerchantModuleConstants.InventoryTerminalManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubInventoryManagementControllerName, MerchantModuleConstants.SubInventoryManagementActionName, MerchantModuleConstants.SubInventoryManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubSimCardManagementControllerName, MerchantModuleConstants.SubSimCardManagementActionName, MerchantModuleConstants.SubSimCardManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubPaperRollManagementControllerName, MerchantModuleConstants.SubPaperRollManagementActionName, MerchantModuleConstants.SubPaperRollManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubPaperRollManagementControllerName, MerchantModuleConstants.SubPaperRollManagementActionName, MerchantModuleConstants.SubPaperRollManagementMenuTitle);
                    }
                    else
                    {
                        RemoveSpecificMenuItem(responseParameter, string.Empty, string.Empty, MerchantModuleConstants.MerchantManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubMerchantManagementControllerName, MerchantModuleConstants.SubMerchantManagementActionName, MerchantModuleConstants.SubMerchantManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubBranchManagementControllerName, MerchantModuleConstants.SubBranchManagementActionName, MerchantModuleConstants.SubBranchManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, string.Empty, string.Empty, MerchantModuleConstants.TerminalMainMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubTerminalManagementControllerName, MerchantModuleConstants.SubTerminalManagementActionName, MerchantModuleConstants.SubTerminalManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubTerminalTemplateManagementControllerName, MerchantModuleConstants.SubTerminalTemplateManagementActionName, MerchantModuleConstants.SubTerminalTemplateManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.UserManagementControllerName, MerchantModuleConstants.UserManagementActionName, MerchantModuleConstants.UserManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, string.Empty, string.Empty, MerchantModuleConstants.InventoryTerminalManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubInventoryManagementControllerName, MerchantModuleConstants.SubInventoryManagementActionName, MerchantModuleConstants.SubInventoryManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubSimCardManagementControllerName, MerchantModuleConstants.SubSimCardManagementActionName, MerchantModuleConstants.SubSimCardManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubPaperRollManagementControllerName, MerchantModuleConstants.SubPaperRollManagementActionName, MerchantModuleConstants.SubPaperRollManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubPaperRollManagementControllerName, MerchantModuleConstants.SubPaperRollManagementActionName, MerchantModuleConstants.SubPaperRollManagementMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.ApprovalPipelineControllerName, MerchantModuleConstants.ApprovalPipelineActionName, MerchantModuleConstants.ApprovalPipelineMenuTitle);
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.AggregatorAMSTransactionsControllerName, MerchantModuleConstants.AggregatorAMSTransactionsActionName, MerchantModuleConstants.AggregatorSettlementReportMenuTitle);
                    }

                    // A merchant with no bank id is looked up as bank 0. If no configuration is
                    // found, both flags below are false.
                    var bankConfig = CacheManager.Instance.GetBankConfiguration(merchant.BankId ?? 0);
                    // The bill program is allowed only when the bank is e-commerce enabled and the
                    // merchant has both invoice cloud and pay link.
                    bool bankAllowsYallaBill = bankConfig != null && bankConfig.IsEcommerce &&
                        merchant.IsInvoiceCloud && merchant.IsPayLink;
                    // The QR program needs the bank flag plus a positive mVisa or wallet account
                    // id on the merchant.
                    bool bankAllowsDigQrProgram = bankConfig != null && bankConfig.IsDigQR &&
                       ((merchant.mVisaAccountId != null && merchant.mVisaAccountId > 0) ||
                       (merchant.WalletAccountId != null && merchant.WalletAccountId > 0));

                    // The value-added menu is removed only when neither program applies. For
                    // example, IsEcommerce true, IsInvoiceCloud true, IsPayLink false and no QR
                    // program removes it.
                    if (!bankAllowsYallaBill && !bankAllowsDigQrProgram)
                    {
                        Menu yallaBillMenu = responseParameter.UserMenu.FirstOrDefault(p =>
                            p.Controller.Equals(MerchantModuleConstants.MerchantControllerName)
                            && p.Action.Equals(MerchantModuleConstants.MerchantValueAddedActionName) &&
                            p.Title.Equals(MerchantModuleConstants.MerchantValueAddedMenuTitle));

                        if (yallaBillMenu != null)
                            responseParameter.UserMenu.Remove(yallaBillMenu);
                    }
                }

                else if (responseParameter.UserRole == SystemUserType.Terminal.ToString())
                {
                    // A user with no terminal node id looks up terminal 0.
                    Terminal terminalObj = TerminalDBHelper.GetTerminal(UserProfile.TerminalNodeId.GetValueOrDefault());
                    // The web POS menu is kept only for type 104 terminals that are mVisa or
                    // Tahweel. A type 104 mVisa terminal keeps it, a type 104 terminal with
                    // neither flag loses it, and any other type loses it.
                    if (!(terminalObj.IsMVisa || terminalObj.IsTahweel) || terminalObj.TerminalTypeId != 104)
                    {
                        var webPosMenu = responseParameter.UserMenu.FirstOrDefault(p =>
                            p.Controller == MwServerConstants.CodeTag &&
                            p.Action == MwServerConstants.Index &&
                            p.Area == MwServerConstants.CodeTagManagement);

                        if (webPosMenu != null)
                            responseParameter.UserMenu.Remove(webPosMenu);
                    }
                }
                else if (responseParameter.UserRole == SystemUserType.Processor.ToString())
                {
                    // Processors get the top-level fees menu (MenuId null) renamed only in
                    // production; acquirers below get it renamed in every environment.
                    if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString())
                    {
                        var feeManagementMenu = responseParameter.UserMenu.FirstOrDefault(s => s.Title == MwServerConstants.FeesManagement && s.MenuId == null);

                        if (feeManagementMenu != null)
                        {
                            feeManagementMenu.Title = MwServerConstants.UPGFeesManagement;
                        }
                    }
                }
                else if (responseParameter.UserRole == SystemUserType.Acquirer.ToString())
                {
                    var feeManagementMenu = responseParameter.UserMenu.FirstOrDefault(s => s.Title == MwServerConstants.FeesManagement && s.MenuId == null);

                    if (feeManagementMenu != null)
                    {
                        feeManagementMenu.Title = MwServerConstants.AcquirerFeesManagement;
                    }
                }

                // In production, the top-level billing report menu is renamed for every role.
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString())
                {
                    var billingReportMenu = responseParameter.UserMenu.FirstOrDefault(s => s.Title == MwServerConstants.BillingReport && s.MenuId == null);

                    if (billingReportMenu != null)
                    {
                        billingReportMenu.Title = MwServerConstants.UPGBillingReport;
                    }
                }

                // A missing bank id converts to 0. The merchant ref id is the one set above, and
                // it stays at its default when no merchant or branch was found.
                responseParameter.Logo = GetUserLogo(responseParameter.UserRole, Convert.ToInt64(UserProfile.BankId), responseParameter.MerchantRefID);

                // A fresh GUID is stored against the user as login data and then returned as the
                // session id.
                string random = Guid.NewGuid().ToString();

                UserProfileDBHelper.SaveUserProfileLoginData(UserProfile.UserId, random, true);
                responseParameter.SessionId = random;

                responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
                // Returning here skips the VerifyCode error that ends every other path.
                return;
            }
            else if (loginTrial != null)
            {
                // For an existing trial record, the checks run in a fixed order: attempt limit,
                // expiry date, dormancy, then attempt counting. Each failing check throws before
                // the later ones run.
                if (loginTrial.TrialCount >= loginTrialsCounts)
                {
                    responseParameter.Status = UserStatus.Locked;

                    throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                }

                if (UserProfile.ExpirationDate != null && UserProfile.ExpirationDate < DateTime.Now)
                {
                    responseParameter.Status = UserStatus.Expired;

                    throw new SOLRANEXBusinessException(UserModuleConstants.ExpiredAccount);
                }

                // Dormancy threshold in days: with 90, a last activity more than 90 days before
                // now marks the user dormant.
                int usersNotLoginForPastDays = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UsersNotLoginForPastDays));

                if (UserProfile.LastActivityDate != null && UserProfile.LastActivityDate < DateTime.Now.AddDays(-usersNotLoginForPastDays))
                {
                    responseParameter.Status = UserStatus.Dormant;

                    throw new SOLRANEXBusinessException(UserModuleConstants.DormantAccount);
                }

                // Attempts are counted only for active users; other statuses fall straight through
                // to the VerifyCode error.
                if (UserProfile.Status == (long)UserStatus.Active)
                {
                    // A failure within TimeToVaildateUser minutes of the last recorded attempt
                    // adds to the count; a later failure restarts it at 1. With a limit of 3 and a
                    // 10-minute window, a count of 2 followed by a failure 5 minutes later reaches
                    // 3 and locks the account. The same failure 20 minutes later resets the count
                    // to 1.
                    if (DateTime.Now.Subtract(loginTrial.LastLoginDate).TotalMinutes < Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TimeToVaildateUser)))
                    {
                        loginTrial.TrialCount = loginTrial.TrialCount + 1;
                        loginTrial.LastLoginDate = DateTime.Now;
                        LoginTrialsDBHelper.SaveLoginTrial(loginTrial);

                        if (loginTrial.TrialCount >= loginTrialsCounts)
                        {
                            // Locking saves both the trial record and the profile's Locked status,
                            // so later logins are stopped in BeforeExecute.
                            UserProfile.Status = (long)UserStatus.Locked;

                            LoginTrialsDBHelper.SaveLoginTrial(loginTrial);

                            responseParameter.Status = UserStatus.Locked;

                            UserProfileDBHelper.SaveUserProfile(UserProfile);

                            throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                        }

                    }
                    else
                    {
                        loginTrial.TrialCount = 1;
                        loginTrial.LastLoginDate = DateTime.Now;
                        LoginTrialsDBHelper.SaveLoginTrial(loginTrial);
                    }
                }
            }else
            {
                // A user with no login-trial record is reported as locked.
                responseParameter.Status = UserStatus.Locked;
                throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
            }

            // Every non-success path that has not already thrown ends here, so a rejected code
            // always produces an error.
            throw new SOLRANEXBusinessException(UserModuleConstants.VerifyCode);
        }

        /// <summary>
        /// Removes at most one entry: the first whose controller, action and title all equal the
        /// given strings exactly. If none matches, the menu is unchanged.
        /// </summary>
        private static void RemoveSpecificMenuItem(R responseParameter, string controllerName, string actionName, string menuTitle)
        {
            var menuItem = responseParameter.UserMenu.FirstOrDefault(p =>
                        p.Controller.Equals(controllerName)
                        && p.Action.Equals(actionName) &&
                        p.Title.Equals(menuTitle));

            if (menuItem != null)
                responseParameter.UserMenu.Remove(menuItem);
        }

        bool ValidateUser(string userName, string password)
        {
            // Uses the configured membership provider as a SimpleMembershipProvider; the cast
            // throws if another provider type is configured.
            var simpleMembership = (WebMatrix.WebData.SimpleMembershipProvider)Membership.Provider;
            
            return simpleMembership.ValidateUser(userName, password);
        }

        /// <summary>
        /// Returns the logo as a base64 data URI with a gif media type, or null. Bank and terminal
        /// roles get the user's bank logo. Merchant roles get the merchant's logo, then the
        /// merchant's bank logo, then the user's bank logo if the merchant is not found.
        /// MerchantUserAdmin and MerchantReportViewer are in none of the lists, so they get null.
        /// </summary>
        string GetUserLogo(string userRole, long bankId, int merchantRefID)
        {
            string logo = null;

            // Loaded before the role is known, because three of the branches use it; a missing
            // bank leaves those branches with a null logo.
            Bank bank = BankDBHelper.GetBank(bankId);

            if (BankRoles().Contains(userRole))
            {
                var bankLogo = bank?.Logo;

                if (bankLogo != null)
                {
                    logo = String.Format("data:image/gif;base64,{0}", Convert.ToBase64String(bankLogo));
                }
            }
            else if(MerchantRoles().Contains(userRole))
            {
                Merchant merchant = MerchantDBHelper.GetMerchant(merchantRefID);

                if (merchant != null)
                {
                    if (merchant.Logo != null)
                    {
                        logo = String.Format("data:image/gif;base64,{0}", Convert.ToBase64String(merchant.Logo));
                    }
                    else
                    {
                        Bank merchantsBank = BankDBHelper.GetBank(Convert.ToInt64(merchant.BankId));

                        if (merchantsBank != null && merchantsBank.Logo != null)
                        {
                            logo = String.Format("data:image/gif;base64,{0}", Convert.ToBase64String(merchantsBank.Logo));
                        }
                    }
                }
                else
                {
                    var bankLogo = bank?.Logo;

                    if (bankLogo != null)
                    {
                        logo = String.Format("data:image/gif;base64,{0}", Convert.ToBase64String(bankLogo));
                    }
                }
            }
            else if (TerminalRoles().Contains(userRole))
            {
                var bankLogo = bank?.Logo;

                if (bankLogo != null)
                {
                    logo = String.Format("data:image/gif;base64,{0}", Convert.ToBase64String(bankLogo));
                }
            }

            return logo;
        }

        /// <summary>
        /// Each call builds a new list. Only the role names are compared, through Contains.
        /// </summary>
        List<String> BankRoles()
        {
            return new List<string>() {
                SystemUserType.QaraiManagers.ToString(),
                SystemUserType.BankManager.ToString(),
                SystemUserType.BankReportViewr.ToString(),
                SystemUserType.SuperBankManager.ToString(),
                SystemUserType.BOOBankManger.ToString(),
                SystemUserType.AcquierUser.ToString(),
                SystemUserType.Acquirer.ToString(),
                SystemUserType.Sender.ToString()
                };
        }


        List<String> MerchantRoles()
        {
            return new List<string>() {
                SystemUserType.MerchantManager.ToString(),
                SystemUserType.MerchantUser.ToString(),
                SystemUserType.BranchManager.ToString()
                };
        }

        List<String> TerminalRoles()
        {
            return new List<string>() {
                SystemUserType.Terminal.ToString()
                };
        }

    }
}
