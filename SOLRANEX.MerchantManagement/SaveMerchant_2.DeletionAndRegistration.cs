/*
 * Deletes a merchant along with its wallet account, digital QR or vPOS terminal, users and
 * terminal links. It also unregisters merchants from Tahweel through the PWMS communicator using a
 * hashed request, and creates terminal users under random unused usernames. Other paths register
 * with Apple Pay through a host adapter, and either register a new merchant's user or suspend
 * Tahweel or mVisa on an existing merchant's digital QR terminal. DeleteMerchant calls Tahweel
 * first and throws on refusal before staging any change. It then stages its updates on CurrentUow,
 * commits once and queues a Hangfire cache refresh. The instance field digitalQRTerminal supplies
 * the fallback TID for forced unregistration.
 */
using AutoMapper;
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.ApplePay;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.MerchantMessages;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using Hangfire;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using UserProfile = Common.DbPropertyLayer.UserProfile;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.TerminalManagement;
using SOLRANEX.UserManagement;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Transactions;


namespace SOLRANEX.MerchantManagement
{
    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R>
        where T : SaveMerchantReq, new()
        where R : SaveMerchantRes, new()
    {
        #region Private fields

        private StringBuilder serviceLogs = new StringBuilder();
        /// <summary>
        /// Shared AutoMapper instance used throughout to convert between the Common.DbPropertyLayer
        /// models and the SOLRANEX.EntityDBHelper entities that CurrentUow updates.
        /// </summary>
        private readonly IMapper mapper = AutoMapperConfig.Mapper;
        /// <summary>
        /// An empty merchant object to insert or update
        /// </summary>
        private SOLRANEX.EntityDBHelper.Merchant merchantObj = new SOLRANEX.EntityDBHelper.Merchant();
        /// <summary>
        /// An empty terminal list to insert or update
        /// </summary>
        private List<SOLRANEX.EntityDBHelper.Terminal> terminalObj = new List<SOLRANEX.EntityDBHelper.Terminal>();
        /// <summary>
        /// Read by UnRegisterMerchantFromTahweel as the source of the TID when a forced
        /// unregistration finds no digital QR terminal for the merchant.
        /// </summary>
        Common.DbPropertyLayer.Terminal digitalQRTerminal = new Common.DbPropertyLayer.Terminal();

        #endregion

        #region Public fields

        /// <summary>
        /// Locking object for save merchant coded section
        /// </summary>
        public static readonly object MerchantLock = new object();

        public static readonly object ShadowBalanceLock = new object();

        #endregion

        #region Private methods

        /// <summary>
        /// Soft-deletes the merchant. Tahweel unregistration runs first, and only for merchants
        /// with a wallet account. Terminal, wallet, merchant and MerchantData updates are then
        /// staged on CurrentUow and committed together, after which a cache refresh job is queued.
        /// </summary>
        private void DeleteMerchant(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant merchant)
        {
            // Starts true so that a merchant without a wallet account skips the unregistration
            // check below and is deleted directly.
            bool unRegistrationWithTahweel = true;
            string unRegistrationMessage = string.Empty;

            int linkedTerminalsCount = 0;
            Common.DbPropertyLayer.WalletAccount existingMerchantWalletAccount = null;
            SOLRANEX.EntityDBHelper.Terminal digitalQRTerminal = null;
            SOLRANEX.EntityDBHelper.Terminal vPOSTerminal = null;
            if (merchant.WalletAccountId != null)
            {
                existingMerchantWalletAccount = WalletAccountDBHelper.GetWalletAccountById((long)merchant.WalletAccountId);

                // Throws if the merchant has no digital QR terminal with a wallet account.
                // Otherwise it returns that terminal and whether PWMS accepted the deletion, and
                // on refusal it fills unRegistrationMessage.
                Tuple<Common.DbPropertyLayer.Terminal, bool> unRegistarWithTahweelResult = UnRegisterMerchantFromTahweelForDeleteMerchant(requestParameter, merchant.MerchantId, existingMerchantWalletAccount, out unRegistrationMessage);
                unRegistrationWithTahweel = unRegistarWithTahweelResult.Item2;

                digitalQRTerminal = mapper.Map<SOLRANEX.EntityDBHelper.Terminal>(unRegistarWithTahweelResult.Item1);

                linkedTerminalsCount = CountDBHelper.GetEntityCount(CountEntities.DigitalQRRelatedTerminals, 0, 0, digitalQRTerminal.NodeId, null, null, null, null, null).Count;
            }

            // Throwing here happens before any flag is set or update staged, so a refusal from
            // Tahweel leaves the merchant untouched.
            if (!unRegistrationWithTahweel)
            {
                throw new SOLRANEXBusinessException(unRegistrationMessage);
            }

            // Still null only when the merchant had no wallet account. An mVisa merchant loads its
            // digital QR terminal, while any other merchant loads the terminal with no channel,
            // which is handled as its vPOS terminal.
            if (digitalQRTerminal is null)
            {
                if (merchant.mVisaAccountId != null)
                {
                    digitalQRTerminal = mapper.Map<Common.DbPropertyLayer.Terminal, SOLRANEX.EntityDBHelper.Terminal>(TerminalDBHelper.GetMerchantDigitalQRTerminal(merchant.MerchantRefId));
                }
                else if (merchant.mVisaAccountId is null)
                {
                    vPOSTerminal = mapper.Map<Common.DbPropertyLayer.Terminal, SOLRANEX.EntityDBHelper.Terminal>(TerminalDBHelper.GetMerchantDigitalQRTerminalWithNoChannel(merchant.MerchantRefId));
                }
            }

            merchant.IsDeleted = true;

            // Called directly on the helper rather than staged on CurrentUow like the updates
            // below.
            UserProfileDBHelper.DeleteUserByMerchant(merchant.MerchantRefId);


            if (linkedTerminalsCount > 0)
            {
                TerminalDBHelper.DeleteDigitalQRRelativeTerminals(digitalQRTerminal.NodeId);
            }
            // Cleared on the request as well, because the request object is what the queued
            // UpdateCachedMerchant job receives.
            requestParameter.Merchant.WalletAccountId = null;
            if (digitalQRTerminal is not null)
            {

                digitalQRTerminal.WalletAccountId = null;
                digitalQRTerminal.IsTahweel = false;
                digitalQRTerminal.SuspendTahweel = false;

                CurrentUow.Terminal.Update(digitalQRTerminal);
            }
            if (existingMerchantWalletAccount is not null)
            {
                existingMerchantWalletAccount.IsDeleted = true;

                CurrentUow.WalletAccount.Update(mapper.Map<SOLRANEX.EntityDBHelper.WalletAccount>(existingMerchantWalletAccount));
            }
            if (merchant.mVisaAccountId != null || merchant.WalletAccountId != null)
            {
                if (digitalQRTerminal != null)
                {
                    if(merchant.mVisaAccountId != null)
                    {
                        digitalQRTerminal.mVisaAccountId = null;
                        digitalQRTerminal.IsMVisa = false;
                        digitalQRTerminal.SuspendmVisa = false;
                    }
                    

                    digitalQRTerminal.IsDeleted = true;
                    CurrentUow.Terminal.Update(digitalQRTerminal);
                }

            }
            else
            {
                if (vPOSTerminal is not null)
                {
                    vPOSTerminal.IsDeleted = true;
                    CurrentUow.Terminal.Update(vPOSTerminal);
                }

            }
            // Terminals is compared as a count; any positive value removes the merchant's
            // terminal-merchant link records.
            if (requestParameter.Merchant.Terminals > 0)
            {
                TerminalMerchantDBHelper.DeleteTerminalMerchantRecords(merchant.MerchantRefId);

            }

            merchant.WalletAccountId = null;
            merchant.mVisaAccountId = null;
            merchant.IsmVisa = false;
            merchant.IsTahweel = false;
            merchant.LastUpdateDate = DateTime.Now;
            CurrentUow.Merchant.Update(mapper.Map<SOLRANEX.EntityDBHelper.Merchant>(merchant));
            responseParameter.MerchantId = (long)merchant.MerchantRefId;
            responseParameter.Success = SuccessEnum.Success;
            // The MerchantData row, when present, records when and by whom the merchant was
            // deleted and is unlocked.
            Common.DbPropertyLayer.MerchantData merchantExisting = MerchantDataDBHelper.GetMerchantDataByMerchantRefId(merchant.MerchantRefId);
            if (merchantExisting != null)
            {
                merchantExisting.UpdatedDate = DateTime.Now;
                merchantExisting.DeletionDate = DateTime.Now;
                merchantExisting.DeletionUserId = requestParameter.CurrentUserId;
                merchantExisting.IsLocked = false;
                CurrentUow.MerchantData.Update(mapper.Map<SOLRANEX.EntityDBHelper.MerchantData>(merchantExisting));
            }

            // Blocks until every update staged above is saved in one commit.
            CurrentUow.Commit().Wait();

            // Queued only after the commit returns, so the cache job reads the deleted state;
            // Hangfire serializes requestParameter as the job argument.
            BackgroundJob.Enqueue(() => UpdateCachedMerchant(requestParameter));

        }
        /// <summary>
        /// Safely UnRegisters Merchant from Tahweel Service
        /// </summary>
        /// <param name="oldMerchantId">The old merchant identifier.</param>
        /// <param name="existingMerchantWalletAccount">The current wallet account detail.</param>
        /// <param name="forceUnregistar">if set to <c>true</c> [force un registar].</param>
        /// <param name="registrationMessage">The registration message., this message may depict why registraion failed.</param>
        private bool UnRegisterMerchantFromTahweel(T requestParameter, decimal oldMerchantId, Common.DbPropertyLayer.WalletAccount existingMerchantWalletAccount,
            bool forceUnregistar, out string registrationMessage)
        {
            // The terminal is looked up by the request's MerchantRefId, while oldMerchantId is
            // used only as the MID sent to PWMS.
            Common.DbPropertyLayer.Terminal digitalQRTerminal = TerminalDBHelper.GetMerchantDigitalQRTerminal(requestParameter.Merchant.MerchantRefId);

            // Validation runs unless the call is forced and no terminal exists. In that case a
            // missing terminal or wallet throws, and related terminals are deleted before PWMS is
            // contacted.
            if (!forceUnregistar || digitalQRTerminal is not null)
            {
                if (digitalQRTerminal == null || digitalQRTerminal.WalletAccountId ==null)
                {
                    throw new SOLRANEXBusinessException("Can't unregister merchant, system unable to find Digital QR");
                }
                else
                {
                    if (CountDBHelper.GetEntityCount(CountEntities.DigitalQRRelatedTerminals, 0, 0, digitalQRTerminal.NodeId, null, null, null, null, null).Count > 0)
                    {
                        TerminalDBHelper.DeleteDigitalQRRelativeTerminals(digitalQRTerminal.NodeId);
                       
                    }
                }
            }

            bool unRegistrationWithTahweel = true;
            registrationMessage = string.Empty;

            // MID is the floored merchant id as text, e.g. 1234.7 gives "1234". TID comes from the
            // looked-up terminal, or from the instance field when a forced call found none.
            var request = new UnRegisterMerchantReq
            {
                MID = Math.Floor(oldMerchantId).ToString(),
                TID = digitalQRTerminal != null ? Convert.ToInt64(digitalQRTerminal.TerminalId) : Convert.ToInt64(this.digitalQRTerminal.TerminalId),
                Reason = "Deleted from the system",

                ChannelId = CubePwmsChannelId
            };

            // Only MID and ChannelId enter the hash; the composed string is hashed with the PWMS
            // secret key and attached to the request.
            var hashKeys = new Dictionary<string, string>
                {
                { SecureHashKeys.MID.ToString(), request.MID.ToString() },
                { SecureHashKeys.ChannelId.ToString(), request.ChannelId.ToString() }

            };
            string composedData = SecureHashGenerator.ComposeData(hashKeys);

            request.SecureHash = SecureHash.GenerateSecureHash(composedData, CubePwmsSecretKey);

            UnRegisterMerchantRes unRegisterMerchantRes = PWMSCommunicator.Instance.SendRequest<UnRegisterMerchantRes>(request, PWMSCommunicatorActions.DeleteMerchant, CUBELang.EN);


            // A null response counts as failure. The response message is used when present,
            // otherwise the generic Tahweel deletion error constant.
            if (unRegisterMerchantRes == null || !unRegisterMerchantRes.Success)
            {
                unRegistrationWithTahweel = false;
                if (!string.IsNullOrWhiteSpace(unRegisterMerchantRes?.Message))
                {
                    registrationMessage = unRegisterMerchantRes.Message;
                }
                if (string.IsNullOrWhiteSpace(registrationMessage))
                {
                    registrationMessage = BusinessExceptionConstants.DeleteMerchantAtTahweelError;
                }
            }// Successfully unregistered
            else
            {
                // On success, the terminal's Tahweel state and the wallet's deletion are saved
                // immediately through the DB helpers, not staged on CurrentUow.
                requestParameter.Merchant.WalletAccountId = null;
                if (digitalQRTerminal != null)
                {

                    digitalQRTerminal.WalletAccountId = null;
                    digitalQRTerminal.IsTahweel = false;
                    digitalQRTerminal.SuspendTahweel = false;
                    TerminalDBHelper.SaveTerminal(digitalQRTerminal);

                    existingMerchantWalletAccount.IsDeleted = true;
                    WalletAccountDBHelper.SaveWalletAccount(existingMerchantWalletAccount);

                }
            }
            return unRegistrationWithTahweel;
        }


        /// <summary>
        /// Just unregister from tahweel and send back the unregister status, no changes on database
        /// </summary>
        private Tuple<Common.DbPropertyLayer.Terminal,bool> UnRegisterMerchantFromTahweelForDeleteMerchant(T requestParameter, decimal oldMerchantId, Common.DbPropertyLayer.WalletAccount existingMerchantWalletAccount, out string registrationMessage)
        {
            // Unlike UnRegisterMerchantFromTahweel, this always requires a terminal with a wallet
            // account, deletes no related terminals and saves nothing, leaving all writes to the
            // caller.
            Common.DbPropertyLayer.Terminal digitalQRTerminal = TerminalDBHelper.GetMerchantDigitalQRTerminal(requestParameter.Merchant.MerchantRefId);

            if ( digitalQRTerminal == null || digitalQRTerminal.WalletAccountId == null)
            {
                throw new SOLRANEXBusinessException("Can't unregister merchant, system unable to find Digital QR");
            }

            bool unRegistrationWithTahweel = true;
            registrationMessage = string.Empty;

            var request = new UnRegisterMerchantReq
            {
                MID = Math.Floor(oldMerchantId).ToString(),
                TID = Convert.ToInt64(digitalQRTerminal.TerminalId) ,
                Reason = "Deleted from the system",

                ChannelId = CubePwmsChannelId
            };

            var hashKeys = new Dictionary<string, string>
                {
                { SecureHashKeys.MID.ToString(), request.MID.ToString() },
                { SecureHashKeys.ChannelId.ToString(), request.ChannelId.ToString() }

            };
            string composedData = SecureHashGenerator.ComposeData(hashKeys);

            request.SecureHash = SecureHash.GenerateSecureHash(composedData, CubePwmsSecretKey);

            UnRegisterMerchantRes unRegisterMerchantRes = PWMSCommunicator.Instance.SendRequest<UnRegisterMerchantRes>(request, PWMSCommunicatorActions.DeleteMerchant, CUBELang.EN);


            if (unRegisterMerchantRes == null || !unRegisterMerchantRes.Success)
            {
                unRegistrationWithTahweel = false;
                if (!string.IsNullOrWhiteSpace(unRegisterMerchantRes?.Message))
                {
                    registrationMessage = unRegisterMerchantRes.Message;
                }
                if (string.IsNullOrWhiteSpace(registrationMessage))
                {
                    registrationMessage = BusinessExceptionConstants.DeleteMerchantAtTahweelError;
                }
            }
            
            // The terminal is returned whether or not PWMS succeeded; the caller decides to throw
            // based on the flag.
            return new Tuple<Common.DbPropertyLayer.Terminal, bool>(digitalQRTerminal, unRegistrationWithTahweel);
        }

        /// <summary>
        /// Generates a proper username for merchant POS user.
        /// Application must address user duplication error
        /// </summary>
        /// <param name="bankId">The bank unique identifier.</param>
        /// <returns></returns>
        static string GetTerminalUserName(long? bankId)
        {
            // The seed is the current millisecond, a value from 0 to 999.
            Random random = new Random(DateTime.Now.Millisecond);
            int minId;
            // A parse failure leaves minId at 0, so missing, invalid or non-positive settings fall
            // back to the module default; maxId below follows the same rule.
            int.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MinTerminalUserIds, bankId), out minId);
            minId = minId > 0 ? minId : UserModuleConstants.MinUserIds;

            int maxId;
            int.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MaxTerminalUserIds, bankId), out maxId);
            maxId = maxId > 0 ? maxId : UserModuleConstants.MaxUserIds;

            // Random.Next excludes the upper bound, e.g. with min 1000 and max 9999 names range
            // from "1000" to "9998".
            string userName = random.Next(minId, maxId).ToString();
            int totalIdsLimit = maxId - minId;
            UserProfile existingUserProfile = UserProfileDBHelper.GetUserProfileByUserNameDeletedORNot(userName);
            int currentLoopIndex = 0;
            // Retries at most maxId − minId times against profiles both deleted and not. If every
            // attempt collides, the last name is returned even though it is taken, which is why
            // callers must handle duplicates.
            while (existingUserProfile != null && currentLoopIndex < totalIdsLimit)
            {
                currentLoopIndex++;
                userName = random.Next(minId, maxId).ToString();
                existingUserProfile = UserProfileDBHelper.GetUserProfileByUserNameDeletedORNot(userName);
            }

            return userName;
        }

        /// <summary>
        /// Creates merchant vPOS user account
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        /// <param name="nodeId">The node unique identifier.</param>
        private static void CreateVposTerminalUser(T requestParameter, int nodeId)
        {
            // Get a proper username
            string terminalUserName = string.Empty;
            // The generated name is checked again below, and an existing user with that name,
            // deleted or not, means no terminal user is created and nothing is reported.
            terminalUserName = GetTerminalUserName(requestParameter.Merchant.BankId);

            // Get a random password
            string randomPassword = GeneratePassword.GeneratePasswordWithNotRepeat(6);

            UserProfile existingUserWithUserName = UserProfileDBHelper.GetUserProfileWithDeletedByUserName(terminalUserName);

            if (existingUserWithUserName == null)
            {
                RegisterUserReq registerUserReq = new RegisterUserReq
                {
                    BankId = requestParameter.Merchant.BankId,
                    Email = requestParameter.MerchantUserEmail,
                    FullName = requestParameter.MerchantUserFullName,
                    Phone = requestParameter.Merchant.ContactPersonPhone,
                    TerminalNodeId = nodeId,
                    UserName = terminalUserName,
                    UserRole = SystemUserType.Terminal.ToString(),
                    Password = randomPassword,
                    NotificationMethod = requestParameter.MerchantNotificationMethod
                };
                // The creating user id is preferred over the current user id as the registering
                // user.
                registerUserReq.CurrentUserId = (requestParameter.CreatedUserID!=null)?requestParameter.CreatedUserID:requestParameter.CurrentUserId ;
                // RegisterUser runs with AllowAnonymous so registration does not depend on the
                // caller's own authorization.
                RegisterUserRes registerUserRes = new RegisterUser { AllowAnonymous = true }.ExecuteOperation(registerUserReq);
            }
        }
        /// <summary>
        /// Registers the merchant user for apple pay.
        /// </summary>
        /// <param name="requestParamters">The request paramters.</param>
        /// <exception cref="System.SystemException">
        /// </exception>
        /// <exception cref="Common.Exceptions.SOLRANEXSystemException"></exception>
        /// <exception cref="Common.Exceptions.SOLRANEXBusinessException"></exception>
        private void RegisterForApplePay(T requestParamters)
        {
            // Picks the first host whose message format is Apple Pay; none configured means a
            // SystemException.
            HostsCommunicator host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(s => s.MessageFormat == MessageFormat.ApplePay);
            if (host == null)
                throw new SystemException(MwServerConstants.HostNotExist);
            else if (host.MessageFormat != MessageFormat.ApplePay)
                throw new SOLRANEXSystemException(MwServerConstants.InValidHostForApplePay);

            // A null BankId is looked up as bank 0; the bank must exist in the cache and have
            // Apple Pay enabled.
            BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration(requestParamters.Merchant.BankId.GetValueOrDefault());

            if (bankConfiguration == null || !bankConfiguration.IsApplePay)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MissingBankConfigurationForApplePay);
            }

            // A new 32-hex-digit GUID without hyphens is written onto the request, so the caller
            // keeps the identifier that was registered.
            requestParamters.ApplePayAccount.InternalMerchantIdentifier = Guid.NewGuid().ToString("N");

            SharedReq sharedMessage = new SharedReq
            {
                DomainNames = bankConfiguration.DomainNames.Split(',').ToList(),
                EncryptTo = bankConfiguration.EncryptTo,
                InternalMerchantIdentifier = requestParamters.ApplePayAccount.InternalMerchantIdentifier,
                PartnerMerchantName = bankConfiguration.PartnerMerchantName,
                ApplePayTransactionType = ApplePayConstants.TrasnactionType.AccountSetup
            };

            ApplePayConfigurations applePayConfigurations = new ApplePayConfigurations
            { ApplePayTransactionType = ApplePayConstants.TrasnactionType.AccountSetup };
            // The adapter builds the external message from an empty transaction request plus the
            // shared account-setup data.
            MessagesAdapter adapter = MessagesAdapter.CreateAdapter(host.MessageType, host.MessageFormat);

            adapter.AdditionalData = sharedMessage;
            var request = adapter.ConvertToExternalRequest(new ExecuteTransactionReq(), host.MessageFormat);

            // Any routing result other than Success aborts with a business exception.
            if (host.SendMessage(request, applePayConfigurations).RoutingResult !=
                RoutingResult.Success)
                throw new SOLRANEXBusinessException(MwServerConstants.CannotRegisterToApplePay);
        }

        /// <summary>
        /// For a new merchant (existingMerchant null) this registers the merchant user unless
        /// global settings allow merchants without users. For an existing merchant it works out
        /// whether Tahweel or mVisa must be suspended on the digital QR terminal.
        /// </summary>
        public static void HandlingRegisterUser_SuspedTahweel_mVisa(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant existingMerchant)
        {
            if (existingMerchant == null)
            {
                if (!SOLRANEX_App_GlobalResources.CreateMerchantWithoutUser)
                {
                    //Register user
                    string userName = requestParameter.MerchantUserName;
                    // Get a random password
                    string randomPassword = GeneratePassword.GeneratePasswordWithNotRepeat(6);

                    // The user is linked to the merchant by MerchantRefId and gets the aggregator
                    // role when the merchant is an aggregator, otherwise the merchant user role.
                    RegisterUserReq registerUserReq = new RegisterUserReq
                    {
                        BankId = requestParameter.Merchant.BankId,
                        Email = requestParameter.MerchantUserEmail,
                        FullName = requestParameter.MerchantUserFullName,
                        Phone = requestParameter.Merchant.ContactPersonPhone,
                        MerchantRefId = requestParameter.Merchant.MerchantRefId,
                        UserName = userName,
                        UserRole = requestParameter.Merchant.IsAggregator ? SystemUserType.AggregatorUser.ToString() : SystemUserType.MerchantUser.ToString(),
                        Password = randomPassword,
                        NotificationMethod = requestParameter.MerchantNotificationMethod
                    };

                    registerUserReq.CurrentUserId = (requestParameter.CreatedUserID != null) ? requestParameter.CreatedUserID : requestParameter.CurrentUserId;
                    RegisterUserRes registerUserRes = new RegisterUser { AllowAnonymous = true }.ExecuteOperation(registerUserReq);
                    // The username is returned to the caller only when registration succeeds; a
                    // failure here does not stop the save.
                    if (registerUserRes.Success == SuccessEnum.Success)
                    {
                        responseParameter.MerchantUserName = userName;
                    }
                }
            }
            else
            {

                bool suspendService = false;
                // Suspension is needed only when Tahweel goes from on to off on a merchant with a
                // wallet account. For example, existing IsTahweel true, request false and
                // WalletAccountId 5 gives suspendService true, while turning Tahweel on leaves it
                // false.
                if (existingMerchant.IsTahweel != requestParameter.Merchant.IsTahweel && requestParameter.Merchant.WalletAccountId is not null)
                {
                    if (!requestParameter.Merchant.IsTahweel)
                    {
                        suspendService = true; //service has to be suspended.
                    }

                }


                bool suspendmVisa = false;
                // Same rule for mVisa: suspend only when IsmVisa changes to false and an mVisa
                // account id is present.
                if (existingMerchant.IsmVisa != requestParameter.Merchant.IsmVisa && requestParameter.Merchant.mVisaAccountId is not null)
                {
                    suspendmVisa = requestParameter.Merchant.IsmVisa ? false : true;
                }


                if (suspendService || suspendmVisa)
                {

                    // One call applies both flags to the merchant's digital QR terminal;
                    // re-enabling a service never reaches this call.
                    TerminalDBHelper.SuspendServiceDigitalQRTerminalByMerchantRefId(requestParameter.Merchant.MerchantRefId, suspendmVisa, suspendService);
                }
            }

        }
        #endregion
    }
}
