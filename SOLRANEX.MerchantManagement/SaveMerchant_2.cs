/*
 * Saves a merchant, creating a new record or updating the one found by its reference id, and does
 * so inside a unit of work. Execute checks the portal user name first and may stop early through
 * the delete path. It then fills in keys and dates and runs a fixed chain of helper steps that set
 * up terminals and accounts and map the request onto the merchantObj entity before the commit. The
 * generated ids are copied into both request and response only after the commit. Follow-up work
 * (cache, shadow balance, audit, terminal user) is then queued as Hangfire background jobs that
 * read those ids. On any exception the log buffer is flushed, a registration made during this call
 * may be undone, and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using AutoMapper;
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.Security;
using SOLRANEX.TerminalManagement;
using Hangfire;
using MerchantDBHelper = SOLRANEX.DBHelper.MerchantDBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.MerchantManagement
{
    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R> where T : SaveMerchantReq, new() where R : SaveMerchantRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // existingMerchant stays null for a new merchant, meaning MerchantRefId is zero or
            // below or no record was found. Many later steps tell create from update by this null.
            Common.DbPropertyLayer.Merchant existingMerchant = null;
            // isTahweel is declared outside the try so the catch block can see whether
            // HandleMeezaDigital ran and returned true. Null means that step was never reached.
            bool? isTahweel = null;
            var err = string.Empty;
            try
            {
                serviceLogs.AppendLine(string.Format("--- Start Execute  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                serviceLogs.AppendLine(string.Format("--- Start GetUserProfileByUserName  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                var merchantExist = SOLRANEX.DBHelper.UserProfileDBHelper.GetUserProfileByUserName(requestParameter.MerchantUserName);
                serviceLogs.AppendLine(string.Format("--- End GetUserProfileByUserName  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                serviceLogs.AppendLine(string.Format("--- Start GetMerchant  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                if (requestParameter.Merchant.MerchantRefId > 0)
                {
                    existingMerchant = MerchantDBHelper.GetMerchant(requestParameter.Merchant.MerchantRefId, false);
                }
                serviceLogs.AppendLine(string.Format("--- End GetMerchant  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                // A new merchant may not reuse a portal user name that already has a user profile.
                // An update accepts an existing profile, so the name check is skipped when a
                // stored merchant was found.
                if (existingMerchant == null && merchantExist != null)
                {
                    throw new SOLRANEXBusinessException("The portal Login Username for this merchant is already used before!");
                }

                
                // When the delete handler reports it handled the request, nothing else is saved
                // and no background jobs are queued.
                if (HandlingDeleteMerchant(requestParameter, responseParameter, existingMerchant))
                    return;

                var createVposUser = false;

                SaveApplePay(requestParameter);

                CheckingUPGMerchantAccount(requestParameter);

                MoMoPayAccount(requestParameter);

                UpdateMerchantIdReferences(requestParameter, existingMerchant);

                // A missing secure key is generated: a new GUID's text is turned into ASCII bytes,
                // written out as hex, then encrypted before it is stored. An existing key is kept
                // as sent.
                if (string.IsNullOrWhiteSpace(requestParameter.Merchant.MerchantSecureKey))
                {
                    var merchantSecureKey = HexConverter.ByteArrayToString(Encoding.ASCII.GetBytes(Guid.NewGuid().ToString()));
                    requestParameter.Merchant.MerchantSecureKey = RC4DataEncryption.EncryptData(merchantSecureKey);
                }

                // The notify secret falls back to the already encrypted secure key, but only when
                // a notify URL is set. Without a URL it stays empty.
                if (string.IsNullOrWhiteSpace(requestParameter.Merchant.NotifySecretKey) && !string.IsNullOrWhiteSpace(requestParameter.Merchant.NotifyURL))
                {
                    requestParameter.Merchant.NotifySecretKey = requestParameter.Merchant.MerchantSecureKey;
                }

                // Updates keep the stored creation date instead of any value in the request, while
                // the update date is always reset.
                requestParameter.Merchant.CreationDate = existingMerchant == null ? DateTime.Now : existingMerchant.CreationDate;
                requestParameter.Merchant.LastUpdateDate = DateTime.Now;

                // The web terminal id goes into the response before the commit, so
                // HandlingCachedMerchantId can later move it from booked to in-use in the cache.
                responseParameter.WebTerminalTerminalId = AddWebTerminal(requestParameter, existingMerchant);
                isTahweel = HandleMeezaDigital(requestParameter, responseParameter, existingMerchant, err);

                // createVposUser starts false and takes VPOSTerminal's result. The same flag is
                // later passed to UpdateVposTerminal and to the queued CreateVPOSTerminalUser job.
                createVposUser=VPOSTerminal(requestParameter, existingMerchant, createVposUser);
                UPGAccount(requestParameter, existingMerchant);
                MerchantTokenization(requestParameter);
                UpdateYallaPayTerminalRelatedToMerchant(requestParameter, existingMerchant);
                CreatemVisaAccount(requestParameter, responseParameter, existingMerchant);
                UpdateMerchantAccounts(requestParameter);

                // The entity is mapped only after the steps above have changed
                // requestParameter.Merchant, so their edits to keys, dates and references are
                // carried into merchantObj. The account and document steps below run after the
                // mapping.
                merchantObj = mapper.Map<SOLRANEX.EntityDBHelper.Merchant>(requestParameter.Merchant);
                merchantObj.Logo = requestParameter.Merchant.Logo == null ? null : requestParameter.Merchant.Logo;
                MerchantMiGSAccount(requestParameter);
                MerchantCyberSourceAccount(requestParameter);
                MerchantMPGSAccount(requestParameter);
                MerchantDocuments(requestParameter);
                MerchantMDRExceptional(requestParameter, out List<int> removedMerchantServices);
                MerchantData(requestParameter, existingMerchant);
                HandlingSaveMerchant(requestParameter, existingMerchant);
                UpdateTerminalsWithWalletAccId(requestParameter);
                // The commit is awaited with Wait so the generated MerchantRefID and MerchantID
                // exist before the response is filled in. A failure here is thrown from Wait and
                // handled by the catch below.
                base.CurrentUow.Commit().Wait();

                UpdateTerminalsMVisaAcc(responseParameter);

                UpdateVposTerminal(responseParameter, createVposUser);
                // The ids are copied back into the request too, because the queued jobs receive
                // requestParameter and read MerchantRefId and MerchantId from it.
                responseParameter.MerchantRefId = requestParameter.Merchant.MerchantRefId =
                    responseParameter.MerchantRefId = merchantObj.MerchantRefID;
                responseParameter.MerchantId = requestParameter.Merchant.MerchantId = responseParameter.MerchantId =
                    merchantObj.MerchantID;
                base.PipelineMagicField = requestParameter.Merchant.MerchantRefId.ToString();
                responseParameter.Success = SuccessEnum.Success;

                // Hangfire serializes these arguments when each job is enqueued, and the jobs run
                // later and apart from this call. Their failures never reach this catch block. The
                // methods are static, so no instance of this class is needed to run them.
                BackgroundJob.Enqueue(() => HandlingRegisterUser_SuspedTahweel_mVisa(requestParameter, responseParameter, existingMerchant));
                BackgroundJob.Enqueue(() => HandlingMerchantBalanceLimit(requestParameter));
                BackgroundJob.Enqueue(() => HandlingCachedMerchantId(requestParameter, responseParameter, existingMerchant));
                BackgroundJob.Enqueue(() => HandlingMerchantShadowBalance(requestParameter, responseParameter));
                BackgroundJob.Enqueue(() => CreateVPOSTerminalUser(requestParameter, responseParameter, createVposUser));
                BackgroundJob.Enqueue(() => SaveAudits(requestParameter, responseParameter, existingMerchant));

                serviceLogs.AppendLine(string.Format("--- End Execute  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                LogManager.LogMessage(serviceLogs, "SaveMerchant");
            }
            catch (Exception ex)
            {
                serviceLogs.AppendLine(string.Format("--- Exception:{0} - Date {1}", ex.Message, DateTime.Now));
                LogManager.LogMessage(serviceLogs, "SaveMerchant");
                // The rollback runs only when HandleMeezaDigital returned true, the request asks
                // for Tahweel, and the merchant was not already registered before this call. Only
                // a registration created by this call is undone, and the bare throw keeps the
                // original stack trace.
                if (isTahweel != null && (bool)isTahweel)
                {
                    if (requestParameter.Merchant.IsTahweel)
                    {
                        if (existingMerchant == null || !existingMerchant.IsTahweel)
                        {
                            UnRegisterMerchantFromTahweel(requestParameter, requestParameter.Merchant.MerchantId, requestParameter.MerchantWalletAccount, true, out err);
                        }
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Runs as a background job. The terminal user is created only when VPOSTerminal set the
        /// flag and the global CreateTerminalWithoutUser setting is false, using the node id stored
        /// in the response.
        /// </summary>
        public static void CreateVPOSTerminalUser(T requestParameter, R responseParameter,bool createVposUser)
        {
            if (createVposUser && !SOLRANEX_App_GlobalResources.CreateTerminalWithoutUser)
            {
                CreateVposTerminalUser(requestParameter, responseParameter.VposTerminalNodeId);
            }
        }

        /// <summary>
        /// An audit row is written for every new merchant, but for an existing one only when
        /// IsTerminalsActive changed. Because &amp;&amp; binds tighter than ||, the null check
        /// guards the property access.
        /// </summary>
        public static void SaveAudits(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant existingMerchant)
        {
             if (existingMerchant != null && existingMerchant.IsTerminalsActive != requestParameter.Merchant.IsTerminalsActive || existingMerchant == null)
             {
                    MerchantActivationAuditDBHelper.SaveAudit(new Common.DbPropertyLayer.MerchantActivationAudit()
                    {
                        AuditDate=DateTime.Now,
                        IsActive = requestParameter.Merchant.IsTerminalsActive,
                        MerchantRefId=responseParameter.MerchantRefId
                    });
             }
        }

        /// <summary>
        /// Stores the maximum balance scaled by the currency's decimal fraction. The bank's default
        /// currency parameter supplies the fraction count, which stays null when the parameter is
        /// missing or blank. A missing BankId is read as 0 and a missing MaxBalanceLimit as zero.
        /// </summary>
        public static void HandlingMerchantShadowBalance(T requestParameter, R responseParameter)
        {
            int? fractionCount = null;
            var lookup = SysConfigurationManager.GetDefaultCurrency(requestParameter.Merchant.BankId.GetValueOrDefault());
            if (lookup != null && !string.IsNullOrWhiteSpace(lookup.ParamValue))
                fractionCount = Convert.ToInt32(lookup.ParamValue);
            int decimalFraction = CurrencyManagement.GetDecimalFraction(fractionCount);
            decimal maximumBalance = AmountConverter.ConvertToPiaster(requestParameter.MaxBalanceLimit.GetValueOrDefault(), decimalFraction);
            // The SVA flag is sent as 1 whenever IsSVAAccount is not false, and as 0 only when it
            // is false.
            ShadowBalanceDBHelper.UpdateShadowBalanceMerchantData(responseParameter.MerchantRefId,(requestParameter.Merchant.IsSVAAccount != false ? 1 : 0), maximumBalance);
        }

        public static void HandlingCachedMerchantId(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant existingMerchant)
        {
            // The booked merchant id is released on both the create and the update path.
            // Math.Truncate drops any fractional part of MerchantId before the lookup.
            CacheManager.Instance.DeleteBookedMerchantId(Math.Truncate(requestParameter.Merchant.MerchantId));

            // For a new merchant the cache gains a fresh entry. Each terminal id above zero is
            // moved from booked to in-use, and a zero id means that terminal was not created in
            // this request.
            if (existingMerchant == null)
            {
                CacheManager.Instance.AddNewMerchant(new CachedMerchant()
                {
                    BankId = requestParameter.Merchant.BankId,
                    IsDeleted = false,
                    MerchantId = requestParameter.Merchant.MerchantId,
                    MerchantRefId = requestParameter.Merchant.MerchantRefId,
                    SettlementAccountType = requestParameter.MerchantSettlementData?.SettlementAccountType
                });

                if (responseParameter.VposTerminalTerminalId > decimal.Zero)
                {
                    CacheManager.Instance.DeleteBookedTerminalId(responseParameter.VposTerminalTerminalId);
                    CacheManager.Instance.AddNewTerminalId(responseParameter.VposTerminalTerminalId);
                }

                if (responseParameter.WebTerminalTerminalId > decimal.Zero)
                {
                    CacheManager.Instance.DeleteBookedTerminalId(responseParameter.WebTerminalTerminalId);
                    CacheManager.Instance.AddNewTerminalId(responseParameter.WebTerminalTerminalId);
                }

                if (responseParameter.WalletTerminalId > decimal.Zero)
                {
                    CacheManager.Instance.DeleteBookedTerminalId(responseParameter.WalletTerminalId);
                    CacheManager.Instance.AddNewTerminalId(responseParameter.WalletTerminalId);
                }
            }
            else
            {
                UpdateCachedMerchant(requestParameter);
            }
        }

        /// <summary>
        /// Looks up the cached entry by MerchantRefId, taking the first match if there are several.
        /// A found entry is edited in place, but only its settlement account type and deleted flag
        /// change, so BankId and MerchantId are left as cached. When no entry exists, a new one is
        /// added that carries the request's deleted flag.
        /// </summary>
        public static void UpdateCachedMerchant(T requestParameter)
        {
            var cachedMerchant = CacheManager.Instance.MerchantList.FirstOrDefault(s => s.MerchantRefId == requestParameter.Merchant.MerchantRefId);
            if (cachedMerchant != null)
            {
                cachedMerchant.SettlementAccountType = requestParameter.MerchantSettlementData?.SettlementAccountType;
                cachedMerchant.IsDeleted = requestParameter.Merchant.IsDeleted;
            }
            else
            {
                CacheManager.Instance.AddNewMerchant(new CachedMerchant()
                {
                    BankId = requestParameter.Merchant.BankId,
                    IsDeleted = requestParameter.Merchant.IsDeleted,
                    MerchantId = requestParameter.Merchant.MerchantId,
                    MerchantRefId = requestParameter.Merchant.MerchantRefId,
                    SettlementAccountType = requestParameter.MerchantSettlementData?.SettlementAccountType
                });
            }
        }
    }
}
