/*
 * Handles the login step that checks a user's password and one-time verification code and, on
 * success, builds the whole login response. ValidateRequest rejects a missing code when the
 * request says it has one, and it loads the UserProfile that BeforeExecute and Execute both read,
 * so it must run before them. BeforeExecute checks the credentials through the membership provider
 * and then refuses blocked, expired or dormant accounts. Execute either accepts the code, or skips
 * it when the bank needs none, and fills in the role, merchant data, a menu trimmed by role and
 * environment, the logo, currency decimals, a new session and an audit row. Otherwise Execute
 * counts the failed attempt, possibly blocking the account, and always ends in an exception.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.SysPrefrencesMessages;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using SysPrefrenceModule;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using WebMatrix.WebData;

namespace SOLRANEX.UserManagement
{
    /// <summary>
    /// T and R must derive from ValidateOtpReq and ValidateOtpRes and have parameterless
    /// constructors; they are passed on to the base class as its request and response types.
    /// </summary>
    public class ValidateOtp<T, R> : TransformOperationBase<T, R> where T : ValidateOtpReq, new() where R : ValidateOtpRes, new()
    {
        /// <summary>
        /// Maximum failed attempts, read from configuration once when the object is created.
        /// Execute compares TrialCount against it with &gt;=, so with a value of 3 the third
        /// counted failure blocks the account.
        /// </summary>
        int loginTrialsCounts = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LoginTrialsNumber));

        /// <summary>
        /// Returns true for this operation; the flag is read by the base class.
        /// </summary>
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true: the caller has no established identity yet and proves itself with the user
        /// name and password carried in the request.
        /// </summary>
        public override bool AllowAnonymous
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Set in ValidateRequest and read by BeforeExecute and Execute; Execute also changes its
        /// Status and saves it when the account gets blocked.
        /// </summary>
        public UserProfile UserProfile { get; set; }

        protected override void ValidateRequest(T requestParameter)
        {
            // A blank or whitespace code fails only when HaveOTP is true; with HaveOTP false the
            // request passes here, and Execute decides whether a code is needed.
            if (string.IsNullOrWhiteSpace(requestParameter.VerificationCode) && requestParameter.HaveOTP)
            {
                throw new SOLRANEXSystemException(UserModuleConstants.SetVerificationCode);
            }

            // Loaded by user name here, before the password is checked in BeforeExecute.
            UserProfile = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);
        }

        /// <summary>
        /// The password is checked first, so account status is reported only to a caller who gave
        /// correct credentials. Each status check sets responseParameter.Status before throwing, so
        /// the caller can tell the blocked, expired and dormant cases apart.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            //validate user
            if (!ValidateUser(requestParameter.UserName, requestParameter.Password))
            {
                // Profile is cleared so that no profile data goes out with a failed credential
                // check.
                responseParameter.Profile = null;
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
            }

            if (UserProfile.Status == (long)UserStatus.Blocked)
            {
                responseParameter.Status = (int)UserStatus.Blocked;
                throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
            }

            if (UserProfile.Status == (long)UserStatus.Expired)
            {
                responseParameter.Status = (int)UserStatus.Expired;
                throw new SOLRANEXBusinessException(UserModuleConstants.ExpiredAccount);
            }

            if (UserProfile.Status == (long)UserStatus.Dormant)
            {
                responseParameter.Status = (int)UserStatus.Dormant;
                throw new SOLRANEXBusinessException(UserModuleConstants.DormantAccount);
            }

            // check the number of wrong trials for this user 
            var restVal = LoginTrialsDBHelper.GetLoginTrialByUserId(UserProfile.UserId);
            // Throws only when a trial record exists, its count has reached loginTrialsCounts, and
            // the response Status already equals Blocked; otherwise the trial limit is enforced
            // later, in Execute's failure branch.
            if (restVal != null && restVal.TrialCount >= loginTrialsCounts && responseParameter.Status == (long)UserStatus.Blocked)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
            }
        }

        /// <summary>
        /// Has two outcomes. When the code is accepted or not required, it fills the response,
        /// records a session and returns. Otherwise it updates the failed-attempt record and
        /// throws, either a status-specific exception or VerifyCode at the end.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // set password expiration days
            string PasswordExpirationDays = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserPasswordExpiryDay);
            long expiryDays;
            // The expiry setting is copied only when present and numeric, so "90" gives 90, while
            // "" or "abc" leave UserPasswordExpiryDay at its default.
            if (!string.IsNullOrWhiteSpace(PasswordExpirationDays) && long.TryParse(PasswordExpirationDays, out expiryDays))
            {
                responseParameter.UserPasswordExpiryDay = expiryDays;
            }

            // Fetched before the code check but used only on the failure branch.
            var restVal = LoginTrialsDBHelper.GetLoginTrialByUserId(UserProfile.UserId);

            // a user needs no code only where the login asked none (the bank's OTP verification method "none")
            string configuredVerificationMethod = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPVerificationMethod, UserProfile.BankId.GetValueOrDefault());
            // True only when NotificationMethod is null or Both and the bank's setting equals
            // "none" in any letter case. For example, "None" with a null method skips the code,
            // but any method other than Both still requires it.
            bool otpNotEnabled = (UserProfile.NotificationMethod == null || UserProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Both)
                && !string.IsNullOrWhiteSpace(configuredVerificationMethod) && configuredVerificationMethod.ToLower().Equals("none");

            // The helper gets the user, the submitted code and the current time; a true result, or
            // otpNotEnabled, takes the success branch.
            if (LoginVerificationsDBHelper.CheckIfLoginVerfictinCodeExpired(UserProfile.UserId, requestParameter.VerificationCode, DateTime.Now)
                || otpNotEnabled)
            {
                // Profile is set here because the currency step further down reads Profile.BankId.
                responseParameter.Profile = UserProfile;
                // UserRole is the string that every later role check compares against
                // SystemUserType names produced by ToString.
                responseParameter.UserRole = UserProfileDBHelper.GetUserRole(UserProfile.UserId);
                responseParameter.PasswordChangedDate = WebSecurity.GetPasswordChangedDate(UserProfile.UserName);
                responseParameter.MaxNumberOfExportRecords = System.Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MaxNumberOfExportRecords));
                
                // For the four merchant roles, MerchantRefID, MerchantName and MerchantNameAr come
                // from the merchant whose id is the profile's MerchantRefId. If that value doesn't
                // parse as an int, or no merchant is found, these fields stay unset.
                if (responseParameter.UserRole == SystemUserType.MerchantUser.ToString() 
                    || responseParameter.UserRole == SystemUserType.SupportMerchantAdmin.ToString()
                    || responseParameter.UserRole == SystemUserType.SupportMerchantUser.ToString()
                    || responseParameter.UserRole == SystemUserType.SubMerchantUser.ToString())
                {
                    if (int.TryParse(UserProfile.MerchantRefId.ToString(), out int merchantId))
                    {
                        var merchant = MerchantDBHelper.GetMerchant(merchantId);

                        if (merchant != null)
                        {
                            responseParameter.MerchantRefID = merchant.MerchantRefId;
                            responseParameter.MerchantName = merchant.MerchantName;
                            responseParameter.MerchantNameAr = merchant.MerchantNameAr;
                        }
                    }                        
                }
                else if (responseParameter.UserRole == SystemUserType.MerchantBranchUser.ToString())
                {
                    // Branch users require MerchantBranchId to hold a value; reading Value of an
                    // empty nullable throws InvalidOperationException.
                    long branchMerchantId = UserProfile.MerchantBranchId.Value;

                    //when merchant branch user: fetch merchant branch details by branch ID
                    var branchMerchant = MerchantBranchDBHelper.GetMerchantBranch(branchMerchantId);
                    if (branchMerchant != null)
                    {
                        responseParameter.MerchantRefID = branchMerchant.MerchantRefId;
                        responseParameter.MerchantName = branchMerchant.MerchantName;
                    }
                }
                else if (responseParameter.UserRole == SystemUserType.AdminAll.ToString())
                {
                    // For AdminAll users, the bank's system preference is fetched and saved back
                    // with DateFrom one month before now and DateTo now. A failed fetch or a null
                    // Prefrence leaves it untouched, and the login continues. Both nested
                    // operations run with AllowAnonymous set.
                    var prefrenceReqeust = new FetchSysPrefrence()
                    {
                        AllowAnonymous = true,
                    };

                    var prefrenceRequeInput = new FetchSysPrefrenceReq()
                    {
                        BankId = UserProfile.BankId,
                    };

                    var prefrenceReqeustResponse = prefrenceReqeust.ExecuteOperation(prefrenceRequeInput);

                    if (prefrenceReqeustResponse.Success == SuccessEnum.Success)
                    {
                        if (prefrenceReqeustResponse.Prefrence != null)
                        {
                            prefrenceReqeustResponse.Prefrence.DateFrom = DateTime.Now.AddMonths(-1);
                            prefrenceReqeustResponse.Prefrence.DateTo = DateTime.Now;
                            var prefrenceRequest = new SaveSysPrefrence()
                            {
                                AllowAnonymous = true,
                            };

                            var prefrenceInput = new global::Common.Message.SysPrefrencesMessages.SaveSysPrefrenceReq()
                            {
                                SystemPrefrence = prefrenceReqeustResponse.Prefrence,
                            };

                            // The save result isn't read, so a failed save doesn't stop the login.
                            prefrenceRequest.ExecuteOperation(prefrenceInput);
                        }
                    }
                   
                }

                // The full menu for the role is loaded here, and every block below only removes or
                // retitles items in this list, so this step must come first.
                responseParameter.UserMenu = MenuDBHelper.GetUserMenu(responseParameter.UserRole);
                // Merchant roles: the merchant is read again by MerchantRefId, and its flags
                // decide which menu items stay.
                if (responseParameter.UserRole == SystemUserType.MerchantUser.ToString() || responseParameter.UserRole == SystemUserType.SupportMerchantAdmin.ToString() || responseParameter.UserRole == SystemUserType.SupportMerchantUser.ToString() || responseParameter.UserRole == SystemUserType.SubMerchantUser.ToString()) // Remove menu's not required from Merchant Role
                {
                    var merchant = MerchantDBHelper.GetMerchant(Convert.ToInt64(UserProfile.MerchantRefId));
                    var childMerch = MerchantDBHelper.GetChildMerchantIds(Convert.ToInt32(UserProfile.MerchantRefId, System.Globalization.CultureInfo.CurrentCulture));
                    // IsParent is true only when the comma-separated child id list has more than
                    // one entry: "5,7" gives true, while "5" or an empty string gives false.
                    responseParameter.IsParent = string.IsNullOrWhiteSpace(childMerch) ? false : childMerch.Split(',').Length > 1 ? true : false;
                    Menu menu = null;

                    // Without an aggregator account, the account summary item is removed, matched
                    // on controller, action and title together.
                    if (merchant.AggregatorAccountId == null)
                    {
                        menu = responseParameter.UserMenu.FirstOrDefault(p => p.Controller.Equals(MerchantModuleConstants.MerchantControllerName) && p.Action.Equals(MerchantModuleConstants.MerchantAccountSummaryActionName) && p.Title.Equals(MerchantModuleConstants.MerchantAccountSummaryMenuTitle));
                        if (menu != null)
                        {
                            responseParameter.UserMenu.Remove(menu);
                        }
                    }

                    // Aggregators lose the terminal and inventory items; all other merchants lose
                    // the merchant, branch, terminal, user, inventory, approval and settlement
                    // items. IsAggregator is set only here and otherwise keeps its default.
                    if (merchant.IsAggregator)
                    {
                        responseParameter.IsAggregator = merchant.IsAggregator;

                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.MerchantControllerName, MerchantModuleConstants.TerminalListMenuActionName, MerchantModuleConstants.TerminalListMenuTitle);
                        // An empty controller and action match only items whose Controller and
                        // Action equal the empty string exactly.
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

                    // IsBulkR2P stays true only when both IsR2PBulk and IsTahweel are true. For
                    // example, IsR2PBulk true with IsTahweel false clears it and removes the bulk
                    // R2P search item.
                    responseParameter.IsBulkR2P = merchant.IsR2PBulk;
                    if (!merchant.IsR2PBulk || !merchant.IsTahweel)
                    {
                        responseParameter.IsBulkR2P = false;
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubMerchantManagementControllerName, MerchantModuleConstants.BulkR2PMasterSearchActionName, MerchantModuleConstants.BulkR2PMasterSearchMenuTitle);
                    }

                    // The send R2P item is kept only for Tahweel merchants.
                    if(!merchant.IsTahweel)
                    {
                        RemoveSpecificMenuItem(responseParameter, MerchantModuleConstants.SubMerchantManagementControllerName, MerchantModuleConstants.SendR2PActionName, MerchantModuleConstants.SendR2PMenuTitle);
                    }

                    //Donot Show Value Added Menu if linked object is not available

                    var bankConfiguration = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
                    // The value-added item is kept when either of two conditions holds. The first
                    // is a bank with IsEcommerce and a merchant with both IsInvoiceCloud and
                    // IsPayLink. The second is a bank with IsDigQR and a merchant with a positive
                    // mVisa or wallet account id. A null bank configuration makes both conditions
                    // false, so the item is removed.
                    bool linkMerchantWithOtherObject = bankConfiguration != null
                        && bankConfiguration.IsEcommerce && merchant.IsInvoiceCloud && merchant.IsPayLink;

                    //Donot Show Value Added Menu if linked object is not available
                    bool valueAddedTransactionsEnabled =
                                (bankConfiguration != null
                                && bankConfiguration.IsDigQR)
                                && ((merchant.mVisaAccountId != null && merchant.mVisaAccountId > 0)
                                || (merchant.WalletAccountId != null && merchant.WalletAccountId > 0));


                    if (!linkMerchantWithOtherObject && !valueAddedTransactionsEnabled)
                    {
                        menu = responseParameter.UserMenu.FirstOrDefault(p => p.Controller.Equals(MerchantModuleConstants.MerchantControllerName) && p.Action.Equals(MerchantModuleConstants.MerchantValueAddedActionName) && p.Title.Equals(MerchantModuleConstants.MerchantValueAddedMenuTitle));
                        if (menu != null)
                        {
                            responseParameter.UserMenu.Remove(menu);
                        }
                    }
                }
                else if (responseParameter.UserRole == SystemUserType.DeviceMerchant.ToString()) // Remove menu's not required from Terminal Role
                {
                    // A null TerminalNodeId becomes 0 through GetValueOrDefault before the lookup.
                    int? terminalNodeId = UserProfile.TerminalNodeId;
                    var terminalDetail = TerminalDBHelper.GetTerminal(terminalNodeId.GetValueOrDefault());
                    // The code-tag item stays only for mPos terminals that are mVisa or Tahweel; a
                    // POS terminal, or an mPos terminal with neither flag, loses it.
                    if (!((terminalDetail.IsMVisa || terminalDetail.IsTahweel) && terminalDetail.TerminalTypeId == (int)Enums.SupportedTerminalType.mPos))
                    {
                        var dfsData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == MwServerConstants.CodeTag && p.Action == MwServerConstants.Index && p.Area == MwServerConstants.CodeTagManagement);
                        if (dfsData != null)
                        {
                            responseParameter.UserMenu.Remove(dfsData);
                        }
                    }

                    // On a POS terminal in the UPG environment (compared ignoring case), the
                    // value-added item stays only if the terminal has a merchant that is both
                    // primary and PayLink; every other terminal loses it.
                    if (terminalDetail.TerminalTypeId == (int)Common.Constants.Enums.SupportedTerminalType.POS
                        && SOLRANEX_App_GlobalResources.EnvironmentName.Equals(Common.Constants.EnvironmentName.UPG.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        var terminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminalDetail.NodeId).ToList().FirstOrDefault(x => x.IsPrimary && x.IsPayLink);
                        if (terminalMerchant == null)
                        {
                            RemoveSpecificMenuItem(responseParameter, TerminalModuleConstants.Cashier, TerminalModuleConstants.ValueAddedActionName, TerminalModuleConstants.ValueAddedMenuTitle);
                        }
                    }
                    else
                    {
                        RemoveSpecificMenuItem(responseParameter, TerminalModuleConstants.Cashier, TerminalModuleConstants.ValueAddedActionName, TerminalModuleConstants.ValueAddedMenuTitle);
                    }
                }
                else if (responseParameter.UserRole == SystemUserType.PPUser.ToString()) // Remove menu's not required from ProcessorUser 
                {
                    // Processor users always lose the bulk terminal and bulk merchant master
                    // items; the environment decides which other items are changed.
                    var codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == BulkTerminalMasterConstants.ControllerName && p.Action == BulkTerminalMasterConstants.ActionName);
                    if (codeTagConfigurationData != null)
                    {
                        responseParameter.UserMenu.Remove(codeTagConfigurationData);
                    }

                    codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == BulkMerchantMasterConstants.ControllerName && p.Action == BulkMerchantMasterConstants.ActionName);
                    if (codeTagConfigurationData != null)
                    {
                        responseParameter.UserMenu.Remove(codeTagConfigurationData);
                    }
                    if (SOLRANEX_App_GlobalResources.EnvironmentName == Common.Constants.EnvironmentName.UGANDA.ToString())
                    {
                        // In UGANDA, the FeesManagement item with no MenuId is retitled rather
                        // than removed, and the installment bin, MomoPay refund and survey items
                        // are dropped.
                        codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(s => s.Title == MwServerConstants.FeesManagement && !s.MenuId.HasValue);
                        if (codeTagConfigurationData != null)
                        {
                            codeTagConfigurationData.Title = MwServerConstants.UPGFeesManagement;
                        }

                        codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == InstallmentBinConstants.InstallmentBinControllerName && p.Action == InstallmentBinConstants.InstallmentBinActionName);
                        if (codeTagConfigurationData != null)
                        {
                            responseParameter.UserMenu.Remove(codeTagConfigurationData);
                        }

                        codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == MomoPayRefundTransactionsConstants.ControllerName && p.Action == MomoPayRefundTransactionsConstants.ActionName);
                        if (codeTagConfigurationData != null)
                        {
                            responseParameter.UserMenu.Remove(codeTagConfigurationData);
                        }

                        // Survey items are matched twice, once by title alone and once by
                        // controller and action, and each match is removed.
                        codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Title == SurveyConstants.Title);
                        if (codeTagConfigurationData != null)
                        {
                            responseParameter.UserMenu.Remove(codeTagConfigurationData);
                        }

                        codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == SurveyConstants.ControllerName && p.Action == SurveyConstants.ActionName);
                        if (codeTagConfigurationData != null)
                        {
                            responseParameter.UserMenu.Remove(codeTagConfigurationData);
                        }

                        codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == SurveyQuestionConstants.ControllerName && p.Action == SurveyQuestionConstants.ActionName);
                        if (codeTagConfigurationData != null)
                        {
                            responseParameter.UserMenu.Remove(codeTagConfigurationData);
                        }
                    }
                    else
                    {

                        // Outside UGANDA, the PWMS log items for both the log and exception
                        // controllers are removed.
                        codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == PWMSLogModuleConstants.ControllerName && p.Action == PWMSLogModuleConstants.ActionName);
                        if (codeTagConfigurationData != null)
                        {
                            responseParameter.UserMenu.Remove(codeTagConfigurationData);
                        }

                        codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == PWMSLogModuleConstants.ExceptionControllerName && p.Action == PWMSLogModuleConstants.ActionName);
                        if (codeTagConfigurationData != null)
                        {
                            responseParameter.UserMenu.Remove(codeTagConfigurationData);
                        }
                    }


                }
                else if(responseParameter.UserRole == SystemUserType.AcquirerUser.ToString()) // Remove menu's not required from Bank Role
                {
                    // Acquirer users see FeesManagement under the acquirer title, and they lose
                    // the dispute and bulk dispute items when the bank configuration has
                    // IsDisputeEnabled false.
                    var codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(s => s.Title == MwServerConstants.FeesManagement && !s.MenuId.HasValue);
                    if (codeTagConfigurationData != null)
                    {
                        codeTagConfigurationData.Title = MwServerConstants.AcquirerFeesManagement;
                    }

                    if (!CacheManager.Instance.GetBankConfiguration(UserProfile.BankId.GetValueOrDefault()).IsDisputeEnabled)
                    {
                        var disputeManagmentItem = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == TransactionModuleConstants.TransactionsControllerName && p.Action == TransactionModuleConstants.DisputeTransactionActionName);
                        if (disputeManagmentItem != null)
                        {
                            responseParameter.UserMenu.Remove(disputeManagmentItem);
                        }
                        var bulkdisputeManagmentItem = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == TransactionModuleConstants.TransactionsControllerName && p.Action == TransactionModuleConstants.BulkDisputeTransactionActionName);
                        if (bulkdisputeManagmentItem != null)
                        {
                            responseParameter.UserMenu.Remove(bulkdisputeManagmentItem);
                        }
                    }
                }
                
                // Environment rules run for every role after the role-specific trimming. In
                // UGANDA, the BillingReport item without a MenuId is removed for acquirer users
                // and retitled for all others, and the batch and group category items are removed;
                // CurrencyList is left unset there.
                if (SOLRANEX_App_GlobalResources.EnvironmentName == Common.Constants.EnvironmentName.UGANDA.ToString())
                {
                    var codeTagConfigurationData = responseParameter.UserMenu.FirstOrDefault(s => s.Title == MwServerConstants.BillingReport && !s.MenuId.HasValue);
                    if (codeTagConfigurationData != null)
                    {
                        if (responseParameter.UserRole == SystemUserType.AcquirerUser.ToString())
                        {
                            responseParameter.UserMenu.Remove(codeTagConfigurationData);
                        }
                        else
                        {
                            codeTagConfigurationData.Title = MwServerConstants.UPGBillingReport;
                        }
                    }

                    var grpCategory = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == BatchModuleConstants.BatchControllerName && p.Action == BatchModuleConstants.BatchActionName);
                    if (grpCategory != null)
                    {
                        responseParameter.UserMenu.Remove(grpCategory);
                    }

                    grpCategory = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == GroupCategoryModuleConstants.GroupCategoryControllerName && p.Action == GroupCategoryModuleConstants.GroupCategoryActionName);
                    if (grpCategory != null)
                    {
                        responseParameter.UserMenu.Remove(grpCategory);
                    }
                }
                else
                {
                    // Outside UGANDA, every role gets the full currency list, and when IsLibya
                    // holds the exact string "true" the support material item is removed.
                    responseParameter.CurrencyList = CurrencyDBHelper.GetAllCurrencies();

                    if (SOLRANEX_App_GlobalResources.IsLibya == "true")
                    {
                        var grpCategory = responseParameter.UserMenu.FirstOrDefault(p => p.Controller == SupportMaterialModuleConstants.SupportMaterialControllerName && p.Action == SupportMaterialModuleConstants.SupportMaterialActionName);
                        if (grpCategory != null)
                        {
                            responseParameter.UserMenu.Remove(grpCategory);
                        }
                    }

                }

                // A null BankId converts to 0; MerchantRefID keeps its default unless a merchant
                // or branch lookup above set it.
                responseParameter.Logo = this.GetUserLogo(responseParameter.UserRole, Convert.ToInt64(UserProfile.BankId), responseParameter.MerchantRefID);

                // BankCurrency holds a number of decimal places. It comes from the bank's default
                // currency, or from the accounting administrator default for SuperAdmin without a
                // bank; otherwise it is 2. A missing setting or a currency id not in the cached
                // list also gives 2.
                if (responseParameter.Profile.BankId != null)
                {
                    ConfParameter currencyCode = SysConfigurationManager.GetDefaultCurrency((Int64)responseParameter.Profile.BankId);
                    var data = CacheManager.Instance.CurrencyList.FirstOrDefault(x => x.Id.ToString() == currencyCode?.ParamValue);
                    if (data != null)
                    {
                        responseParameter.BankCurrency = data.DecimalPlace;
                    }
                    else
                    {
                        responseParameter.BankCurrency = 2;
                    }
                }
                else if (responseParameter.UserRole == SystemUserType.SuperAdmin.ToString())
                {
                    string currencyCode = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.AccountingAdministratorDefaultCurrency);
                    var data = CacheManager.Instance.CurrencyList.FirstOrDefault(x => x.Id.ToString() == currencyCode);
                    if (data != null)
                    {
                        responseParameter.BankCurrency = data.DecimalPlace;
                    }
                    else
                    {
                        responseParameter.BankCurrency = 2;
                    }
                }
                else
                {
                    responseParameter.BankCurrency = 2;
                }                

                // A fresh GUID becomes the session id. It is stored with the profile's login data,
                // returned to the caller and written into the audit row, so all three refer to the
                // same session.
                string sessionId = Guid.NewGuid().ToString();
                UserProfileDBHelper.SaveUserProfileLoginData(UserProfile.UserId, sessionId, true, null, false);
                responseParameter.SessionId = sessionId;
                var audit = new Audit()
                {
                    IpAddress = requestParameter.RequestIp,
                    UserName = UserProfile.UserName,
                    Data = string.Empty,
                    UserId = UserProfile.UserId,
                    SessionId = sessionId
                };
                // The audit id from SaveAudit is returned, and Success is set last, just before
                // the return.
                responseParameter.AuditID = AuditsDBHelper.SaveAudit(audit);
                responseParameter.Success = (SuccessEnum)SuccessEnum.Success;
                return;
            }
            else
            {
                // On a rejected code, the checks run in this order: trial limit, expiry date,
                // dormancy, then attempt counting. The first one that applies throws.
                if (restVal != null)
                {
                    if (restVal.TrialCount >= loginTrialsCounts)
                    {
                        responseParameter.Status = (int)UserStatus.Blocked;
                        throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                    }

                    // Expiry is compared against the current local time; a null ExpirationDate
                    // never expires.
                    if (UserProfile.ExpirationDate != null && UserProfile.ExpirationDate < DateTime.Now)
                    {
                        responseParameter.Status = (int)UserStatus.Expired;
                        throw new SOLRANEXBusinessException(UserModuleConstants.ExpiredAccount);
                    }

                    // Dormancy uses one of two day limits. A user with no LastActivityDate has the
                    // membership CreateDate compared against FirstTimeLoginDormantDuration;
                    // otherwise LastActivityDate is compared against UsersNotLoginForPastDays.
                    // With a limit of 30, an account created 40 days ago that never logged in is
                    // dormant.
                    var noLoginPastDays = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UsersNotLoginForPastDays));
                    var firstTimeLoginDormantDurationDays = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.FirstTimeLoginDormantDuration));
                    if (UserProfile.LastActivityDate == null)
                    {
                        var user = webpages_MembershipDBHelper.Getwebpages_Membership(UserProfile.UserId);
                        if (user != null && user.CreateDate != null)
                        {
                            if (user.CreateDate < DateTime.Now.AddDays(-firstTimeLoginDormantDurationDays)) // First time login duration
                            {
                                responseParameter.Status = (int)UserStatus.Dormant;
                                throw new SOLRANEXBusinessException(UserModuleConstants.DormantAccount);
                            }
                        }
                    }
                    else if (UserProfile.LastActivityDate != null)
                    {
                        if (UserProfile.LastActivityDate < DateTime.Now.AddDays(-noLoginPastDays)) // Login Duration
                        {
                            responseParameter.Status = (int)UserStatus.Dormant;
                            throw new SOLRANEXBusinessException(UserModuleConstants.DormantAccount);
                        }
                    }

                    // Attempts are counted only for Active users; any other status goes straight
                    // to the VerifyCode exception.
                    if (UserProfile.Status == (long)UserStatus.Active)
                    {
                        // Minutes since the last counted attempt, truncated by the int cast, so
                        // 9.9 minutes counts as 9.
                        int datediff = (int)DateTime.Now.Subtract(restVal.LastLoginDate).TotalMinutes;
                        // A failure inside the TimeToVaildateUser window adds to the count, while
                        // a later failure restarts it at 1. Take a limit of 3 and a 10-minute
                        // window with the count at 2: an attempt 4 minutes after the last one
                        // raises the count to 3 and blocks the account, while one 15 minutes after
                        // resets it to 1.
                        if (datediff < Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TimeToVaildateUser)))
                        {
                            restVal.TrialCount = restVal.TrialCount + 1;
                            restVal.LastLoginDate = DateTime.Now;
                            LoginTrialsDBHelper.SaveLoginTrial(restVal);
                            if (restVal.TrialCount >= loginTrialsCounts)
                            {
                                // Blocking writes the new status to the profile and saves it, so
                                // BeforeExecute rejects later logins as Blocked.
                                UserProfile.Status = (long)UserStatus.Blocked;
                                LoginTrialsDBHelper.SaveLoginTrial(restVal);
                                responseParameter.Status = (int)UserStatus.Blocked;
                                UserProfileDBHelper.SaveUserProfile(UserProfile);
                                throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                            }
                        }
                        else
                        {
                            restVal.TrialCount = 1;
                            restVal.LastLoginDate = DateTime.Now;
                            LoginTrialsDBHelper.SaveLoginTrial(restVal);
                        }
                    }
                }
                else
                {
                    // With no trial record for the user, the response is marked Blocked and
                    // BlockedAccount is thrown.
                    responseParameter.Status = (int)UserStatus.Blocked;
                    throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                }
            }

            // Reached only on the failure branch when no other exception applied, such as a
            // counted attempt still under the limit or a user who isn't Active.
            throw new SOLRANEXBusinessException(UserModuleConstants.VerifyCode);
        }

        /// <summary>
        /// Removes the first item whose Controller, Action and Title all equal the given strings by
        /// ordinal comparison. With no match the menu is unchanged, and only one item is removed
        /// per call.
        /// </summary>
        private static void RemoveSpecificMenuItem(R responseParameter, string controllerName, string actionName, string menuTitle)
        {
            Menu menu = responseParameter.UserMenu.FirstOrDefault(p => p.Controller.Equals(controllerName) && p.Action.Equals(actionName) && p.Title.Equals(menuTitle));
            if (menu != null)
            {
                responseParameter.UserMenu.Remove(menu);
            }
        }

        /// <summary>
        /// Delegates to the configured ASP.NET membership provider, which returns false for a wrong
        /// user name or password.
        /// </summary>
        private bool ValidateUser(string userName, string password)
        {
            return Membership.Provider.ValidateUser(userName, password);
        }

        /// <summary>
        /// Builds a data URI from the logo bytes encoded in base64 with a gif media type, or
        /// returns null when no logo applies. Bank and terminal roles use the user's bank logo.
        /// Merchant roles use the merchant's logo, falling back to the merchant's bank logo, or to
        /// the user's bank logo when the merchant isn't found. A role in none of the three lists
        /// gets null.
        /// </summary>
        private string GetUserLogo(string userRole, Int64 bankId, Int32 merchantRefID)
        {
            string image = null;

            var bankRow = BankDBHelper.GetBank(bankId);
            if (this.BankRoles().Contains(userRole))
            {
                var logo = bankRow?.Logo;
                if (logo != null)
                {
                    image = string.Format("data:image/gif;base64,{0}", Convert.ToBase64String(logo));
                }
            }
            else if (this.MerchantRoles().Contains(userRole))
            {
                var merchantRow = MerchantDBHelper.GetMerchant(merchantRefID);
                if (merchantRow != null)
                {
                    if (merchantRow.Logo != null)
                    {
                        image = string.Format("data:image/gif;base64,{0}", Convert.ToBase64String(merchantRow.Logo));
                    }
                    else
                    {
                        var bankDetail = BankDBHelper.GetBank(Convert.ToInt64(merchantRow.BankId));
                        if (bankDetail != null)
                        {
                            if (bankDetail.Logo != null)
                            {
                                image = string.Format("data:image/gif;base64,{0}", Convert.ToBase64String(bankDetail.Logo));
                            }
                        }
                    }
                }
                else
                {
                    var logo = bankRow?.Logo;
                    if (logo != null)
                    {
                        image = string.Format("data:image/gif;base64,{0}", Convert.ToBase64String(logo));
                    }
                }
            }
            else if (this.TerminalRoles().Contains(userRole))
            {
                var logo = bankRow?.Logo;
                if (logo != null)
                {
                    image = string.Format("data:image/gif;base64,{0}", Convert.ToBase64String(logo));
                }
            }

            return image;
        }

        /// <summary>
        /// Roles that show the user's bank logo; a new list is built on each call.
        /// </summary>
        private List<string> BankRoles()
        {
            return new List<string>()
            {
                SystemUserType.AcquirerUser.ToString(),
                SystemUserType.IssuerBank.ToString(),
                SystemUserType.AccountingAdmin.ToString(),
                SystemUserType.RiskManagement.ToString(),
                SystemUserType.DevelopmentVariables.ToString(),
                SystemUserType.RDAdmin.ToString(),
                SystemUserType.AdminAll.ToString(),
                SystemUserType.Auditor.ToString()
            };
        }

        /// <summary>
        /// Roles that show the merchant logo, with bank fallbacks; MerchantBranchUser is included
        /// here, unlike the merchant-role checks in Execute.
        /// </summary>
        private List<string> MerchantRoles()
        {
            return new List<string>()
            {
                SystemUserType.MerchantUser.ToString(),
                SystemUserType.SupportMerchantAdmin.ToString(),
                SystemUserType.SupportMerchantUser.ToString(),
                SystemUserType.SubMerchantUser.ToString(),
                SystemUserType.MerchantBranchUser.ToString()
            };
        }

        /// <summary>
        /// The only terminal role; it shows the user's bank logo.
        /// </summary>
        private List<string> TerminalRoles()
        {
            return new List<string>()
            {
                SystemUserType.DeviceMerchant.ToString(),
            };
        }
    }
}
