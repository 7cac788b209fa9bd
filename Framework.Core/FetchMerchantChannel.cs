/*
 * Builds a merchant's channel and configuration profile for the caller. The merchant is taken from
 * the request, or loaded by reference id and then by merchant id. On the Nasskin environment,
 * PayShield and UPG data are filled in first. If the merchant has an aggregator, most channel
 * flags and account ids need both merchants to enable the channel; otherwise the merchant's own
 * values are copied. Last, the cached bank configuration decides which payment methods are
 * allowed: card, points, Tahweel, mVisa and Benefit.
 */
using Framework.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message;

using Common.Constants.Resources;


namespace Framework.Core
{
    /// <summary>
    /// Closes the generic operation over the core FetchMerchantChannel request and response
    /// messages without adding members.
    /// </summary>
    public class FetchMerchantChannel : FetchMerchantChannel<Common.Message.Framework.core.FetchMerchantChannelReq, Common.Message.Framework.core.FetchMerchantChannelRes>
    {
    }

    /// <summary>
    /// Generic so that derived message types can reuse the logic; the new() constraints are needed
    /// because the response is created with new R().
    /// </summary>
    public class FetchMerchantChannel<T, R> : SOLRANEXOperationBase<T, R>
    where T : Common.Message.Framework.core.FetchMerchantChannelReq, new()
    where R : Common.Message.Framework.core.FetchMerchantChannelRes, new()
    {
        /*==============================================
        // Description: This function is used to execute FetchMerchantChannel Operation.
        ==============================================*/
        public override R ExecuteOperation(T requestParameter)
        {
            // The response starts with R's constructor defaults, which the IsAllowTahweel and
            // IsAllowmVisa expressions below read back.
            R response = new R();
            Common.DbPropertyLayer.Merchant Merchant = requestParameter.Merchant;
            Common.DbPropertyLayer.Merchant aggregatorMerchant = null;
            // Lookup order is: the merchant object in the request, then MerchantRefId, then
            // MerchantId. A later source is tried only while the merchant is still null.
            if (Merchant == null && requestParameter.MerchantRefId != null )
            Merchant = SOLRANEX.DBHelper.MerchantDBHelper.GetMerchant((long)requestParameter.MerchantRefId, false);
            if (Merchant == null && requestParameter.MerchantId != null)
                Merchant = SOLRANEX.DBHelper.MerchantDBHelper.GetMerchantByMerchantId((decimal)requestParameter.MerchantId, false);

            // The Nasskin-only block runs before the null-merchant return, so it is guarded
            // separately.
            if ( Merchant != null)
            {
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Nasskin.ToString())
                {
                    // A missing BankId becomes 0, so the cache is asked for bank 0 rather than
                    // skipped.
                    long? bankId = Merchant.BankId != null ? Merchant.BankId : 0;
                    Common.DbPropertyLayer.BankConfiguration bankConfig = Framework.Manager.CacheManager.Instance.GetBankConfiguration(bankId.Value);
                    // The merchant's PayShield flag is copied only when its bank has PayShield
                    // enabled; otherwise IsPayShield keeps its default.
                    if( bankConfig != null && bankConfig.IsPayShield)
                    {
                        response.IsPayShield = Merchant.IsPayShield;
                    }
                    response.IsUPG = Merchant.IsUPG;
                    if (Merchant.IsUPG)
                    {
                        // UPG data needs both the UPG flag and an account id; without the account
                        // row, only IsUPG and UPGAccountId are set.
                        if (Merchant.UPGAccountId != null) {
                            response.UPGAccountId = Merchant.UPGAccountId.Value;
                            Common.DbPropertyLayer.UPGAccountData upgAccountData = SOLRANEX.DBHelper.UPGAccountDataDBHelper.GetUPGAccountData(Merchant.UPGAccountId);
                            if(upgAccountData != null)
                            {
                                response.UPGMerchantId = upgAccountData.UPGMerchantId;
                                response.IsDigitalQR = upgAccountData.IsDigitalQR;
                                response.WebTerminalId = upgAccountData.WebTerminalId;
                                response.DigitalQRTerminalId = upgAccountData.DigitalQRTerminalId;
                                response.IsMeezaDigitalEnabled = upgAccountData.IsMeezaDigitalEnabled;
                                response.IsmVisaEnabled = upgAccountData.IsmVisaEnabled;
                                // Stored keys are decrypted only when non-blank; a blank or null
                                // key gives an empty string, not null.
                                response.UPGSecretKey = !String.IsNullOrWhiteSpace(upgAccountData.SecretKey) ? SOLRANEX.Security.RC4DataEncryption.DecryptData(upgAccountData.SecretKey) : "";                                
                                response.UPGAccessKey = !String.IsNullOrWhiteSpace(upgAccountData.SecureKeyForUPG) ? SOLRANEX.Security.RC4DataEncryption.DecryptData(upgAccountData.SecureKeyForUPG) : "";
                            }
                        }
                    }
                }
            }
            // With no merchant found, the response is returned with only its defaults set, and no
            // bank or channel checks run.
            if (Merchant == null)
            {
                return response;
            }
            SOLRANEX.HostsCommunicatorEngine.BankCommunicatorFactory bankFactory = MWServer.Instance.BankFactory;
            // A null BankId is looked up as bank 0; if no communicator is returned, IsBankActive
            // keeps its default.
            Common.Message.CubeMessages.BankCommunicator bank = bankFactory.GetBank(Merchant.BankId.GetValueOrDefault());
            if (bank != null)
                response.IsBankActive = bank.IsActive;

            if (Merchant.AggregatorId != null)
            {
                aggregatorMerchant = SOLRANEX.DBHelper.MerchantDBHelper.GetMerchant((long)Merchant.AggregatorId, false);
                // An aggregator id that resolves to no merchant ends the operation early. Only
                // IsBankActive and the Nasskin fields have been set, and IsAllowCard is never
                // computed.
                if (aggregatorMerchant == null)
                {
                    return response;
                }
            }

            
            if (aggregatorMerchant != null)
            {
               
                // Each of these is true only if the response's initial value and both merchants'
                // flags are true; a false default keeps it false.
                response.IsAllowTahweel = response.IsAllowTahweel && (aggregatorMerchant.IsTahweel && Merchant.IsTahweel);
                response.IsAllowmVisa =  response.IsAllowmVisa && (aggregatorMerchant.IsmVisa && Merchant.IsmVisa);
                // Presentment is the one flag combined with OR: either merchant enabling it is
                // enough.
                response.IsPresentment = Merchant.IsPresentment || aggregatorMerchant.IsPresentment;
                response.MasterPathAccountId = aggregatorMerchant.MasterPathAccountId;
                // Gateway accounts are looked up by the aggregator's MerchantRefId but with the
                // sub-merchant's bank id, and only when both merchants enable that gateway;
                // otherwise the id is null.
                response.MiGSAccountId = aggregatorMerchant.IsMIGS && Merchant.IsMIGS ? SOLRANEX.DBHelper.MiGSAccountDBHelper.GetMiGSAccountByMerchantRefId(aggregatorMerchant.MerchantRefId, Merchant.BankId.GetValueOrDefault()) : null;
                response.MPGSAccountId = aggregatorMerchant.IsMPGS && Merchant.IsMPGS ? SOLRANEX.DBHelper.MPGSAccountDBHelper.GetMPGSAccountByMerchantRefId(aggregatorMerchant.MerchantRefId, Merchant.BankId.GetValueOrDefault()) : null;
                response.CyberSourceAccountId = aggregatorMerchant.IsCyberSource && Merchant.IsCyberSource ? SOLRANEX.DBHelper.CyberSourceAccountDBHelper.GetCyberSourceAccountByMerchantRefId(aggregatorMerchant.MerchantRefId, Merchant.BankId.GetValueOrDefault()) : null;

                // TouchPoint and EPG account ids come from the sub-merchant, gated by both
                // merchants' flags.
                response.TouchPointAccountId = aggregatorMerchant.IsTouchPoint && Merchant.IsTouchPoint ? Merchant.TouchPointAccountId : null;
                response.EPGAccountId = aggregatorMerchant.IsEPG && Merchant.IsEPG ? Merchant.EPGAccountId : null;

                // Auth-capture for CyberSource and EPG comes from the aggregator, and only when an
                // account was resolved above.
                if (response.CyberSourceAccountId != null && response.CyberSourceAccountId.Any())
                {
                    response.IsAuthCaptureCyberSource = aggregatorMerchant.IsAuthCaptureCyberSource;
                }
                if (response.EPGAccountId != null)
                {
                    response.IsAuthCaptureEPG = aggregatorMerchant.IsAuthCaptureEPG;
                }
                response.mVisaAccountId = aggregatorMerchant.IsmVisa && Merchant.IsmVisa ? Merchant.mVisaAccountId : null;
                // Unlike the CyberSource and EPG flags, these auth-capture settings come from the
                // sub-merchant alone.
                response.IsAuthCapture = Merchant.IsAuthCapture;
                response.IsAuthCaptureMPGS = Merchant.IsAuthCaptureMPGS;
                response.IsAuthCaptureOneShotMPGS = Merchant.IsAuthCaptureOneShotMPGS;
                response.IsInvoiceCloud = aggregatorMerchant.IsInvoiceCloud && Merchant.IsInvoiceCloud;

                response.IsMeeza = aggregatorMerchant.IsMeeza && Merchant.IsMeeza;
                response.IsNPG = aggregatorMerchant.IsNPG && Merchant.IsNPG;
                response.IsmVisa = aggregatorMerchant.IsmVisa && Merchant.IsmVisa;
                response.IsPayLink = aggregatorMerchant.IsPayLink && Merchant.IsPayLink;
                response.IsSingleMessageForMeeza = aggregatorMerchant.IsSingleMessageForMeeza && Merchant.IsSingleMessageForMeeza;

                response.IsTahweel = aggregatorMerchant.IsTahweel && Merchant.IsTahweel;
                response.WalletAccountId = aggregatorMerchant.IsTahweel && Merchant.IsTahweel ? Merchant.WalletAccountId : null;

                // Merchant Data.
                response.MerchantRefIdForSupportServices = aggregatorMerchant.MerchantRefId;
                response.MerchantIdForSupportServices = Merchant.MerchantId;                
                // A blank AcquirerId falls back to the numeric MerchantId as text. For example,
                // MerchantId 1234 with no acquirer id gives "1234".
                response.MerchantAcqIdForSupportServices = !String.IsNullOrWhiteSpace(Merchant.AcquirerId) ? Merchant.AcquirerId : Merchant.MerchantId.ToString();
                response.NotifyURL = Merchant.NotifyURL;
                response.NotifySecretKey = Merchant.NotifySecretKey;
                // Both merchants' notification targets are returned so the caller can notify each
                // of them.
                response.AggNotifyURL = aggregatorMerchant.NotifyURL;
                response.AggNotifySecretKey = aggregatorMerchant.NotifySecretKey;                
                response.TermsAndConditionsEnabled = Merchant.TermsAndConditionsEnabled;
                response.TermsAndConditions = Merchant.TermsAndConditions;
                response.IsTerminalsActive = Merchant.IsTerminalsActive && aggregatorMerchant.IsTerminalsActive;
                response.MerchantSecureKey = Merchant.MerchantSecureKey;
                response.Address1 = Merchant.Address1;
                response.MerchantName = Merchant.MerchantName;
                response.Lat = Merchant.Lat;
                response.Lang = Merchant.Lang;
                response.CategoryCodeId = Merchant.CategoryCodeId;
                response.StateId = Merchant.StateId;
                response.CountryId = Merchant.CountryId;
                response.Enforce3DSecure = Merchant.Enforce3DSecure;
                response.AmountEnforce3DS = Merchant.AmountEnforce3DS;
                // Domestic routing follows the aggregator alone, ignoring the sub-merchant's
                // setting.
                response.IsDomesticRoute = aggregatorMerchant.IsDomesticRoute;
                response.IsR2PBulk = aggregatorMerchant.IsR2PBulk && Merchant.IsR2PBulk;
                // Aggregated merchants always get false here; only direct merchants carry their
                // own IsSetmVisaBinRange value.
                response.IsSetmVisaBinRange = false;
                response.IsMeezaPreAuth = Merchant.IsMeezaPreAuth;
                response.IsBenefit = Merchant.IsBenefit;
            }
            else
            {
                // A direct merchant needs only its own flag, still ANDed with the response's
                // initial value.
                response.IsAllowTahweel = response.IsAllowTahweel && Merchant.IsTahweel;
                response.IsAllowmVisa = response.IsAllowmVisa && Merchant.IsmVisa;
                response.MasterPathAccountId = Merchant.MasterPathAccountId;
                // All three gateway lookups run regardless of the merchant's gateway flags, keyed
                // by its own reference id and bank id (0 if null).
                response.MiGSAccountId = SOLRANEX.DBHelper.MiGSAccountDBHelper.GetMiGSAccountByMerchantRefId(Merchant.MerchantRefId, Merchant.BankId.GetValueOrDefault());
                response.MPGSAccountId = SOLRANEX.DBHelper.MPGSAccountDBHelper.GetMPGSAccountByMerchantRefId(Merchant.MerchantRefId, Merchant.BankId.GetValueOrDefault());
                response.CyberSourceAccountId = SOLRANEX.DBHelper.CyberSourceAccountDBHelper.GetCyberSourceAccountByMerchantRefId(Merchant.MerchantRefId, Merchant.BankId.GetValueOrDefault());
                response.TouchPointAccountId = Merchant.TouchPointAccountId;
                response.EPGAccountId = Merchant.EPGAccountId;

                // This mirrors the aggregated branch, but the auth-capture flags are taken from
                // the merchant itself.
                if (response.CyberSourceAccountId != null && response.CyberSourceAccountId.Any())
                {
                    response.IsAuthCaptureCyberSource = Merchant.IsAuthCaptureCyberSource;
                }
                if (response.EPGAccountId != null)
                {
                    response.IsAuthCaptureEPG = Merchant.IsAuthCaptureEPG;
                }
                response.IsPresentment = Merchant.IsPresentment;
                response.mVisaAccountId = Merchant.mVisaAccountId;
                response.IsAuthCapture = Merchant.IsAuthCapture;
                response.IsAuthCaptureMPGS = Merchant.IsAuthCaptureMPGS;
                response.IsAuthCaptureOneShotMPGS = Merchant.IsAuthCaptureOneShotMPGS;
                response.IsInvoiceCloud = Merchant.IsInvoiceCloud;

                response.IsMeeza = Merchant.IsMeeza;
                response.IsNPG = Merchant.IsNPG;
                response.IsmVisa = Merchant.IsmVisa;
                response.IsPayLink = Merchant.IsPayLink;
                response.IsSingleMessageForMeeza = Merchant.IsSingleMessageForMeeza;

                response.IsTahweel = Merchant.IsTahweel;
                response.WalletAccountId = Merchant.WalletAccountId;

                // Merchant Data.
                response.MerchantRefIdForSupportServices = Merchant.MerchantRefId;
                response.MerchantIdForSupportServices = Merchant.MerchantId;
                response.MerchantAcqIdForSupportServices = !String.IsNullOrWhiteSpace(Merchant.AcquirerId) ? Merchant.AcquirerId : Merchant.MerchantId.ToString();
                response.NotifyURL = Merchant.NotifyURL;
                response.NotifySecretKey = Merchant.NotifySecretKey;
                response.TermsAndConditionsEnabled = Merchant.TermsAndConditionsEnabled;
                response.TermsAndConditions = Merchant.TermsAndConditions;
                response.IsTerminalsActive = Merchant.IsTerminalsActive;
                response.MerchantSecureKey = Merchant.MerchantSecureKey;
                response.Address1 = Merchant.Address1;
                response.MerchantName = Merchant.MerchantName;
                response.Lat = Merchant.Lat;
                response.Lang = Merchant.Lang;
                response.CategoryCodeId = Merchant.CategoryCodeId;
                response.StateId = Merchant.StateId;
                response.CountryId = Merchant.CountryId;
                response.Enforce3DSecure = Merchant.Enforce3DSecure;
                response.AmountEnforce3DS = Merchant.AmountEnforce3DS;
                response.IsDomesticRoute = Merchant.IsDomesticRoute;
                response.IsR2PBulk = Merchant.IsR2PBulk;
                response.IsSetmVisaBinRange = Merchant.IsSetmVisaBinRange;
                response.IsMeezaPreAuth = Merchant.IsMeezaPreAuth;
                response.IsBenefit = Merchant.IsBenefit;
            }

            // The bank configuration is read again from the cache with a null BankId as 0; this
            // gates the payment-method permissions below.
            Common.DbPropertyLayer.BankConfiguration bankconfig = CacheManager.Instance.GetBankConfiguration(Merchant.BankId.GetValueOrDefault());

            // With no bank configuration, card, Tahweel and mVisa are disallowed. IsAllowPoint is
            // left at its default, and IsBenefit keeps the merchant-derived value.
            if (bankconfig == null)
            {
                response.IsAllowCard = false;
                response.IsAllowTahweel = false;
                response.IsAllowmVisa = false;
            }
            else
            {
                // && binds tighter than ||, so each list check means non-null and non-empty. For
                // example, IsMeeza false, an empty MiGS list and a non-null EPGAccountId still
                // give true.
                response.IsAllowCard = response.IsMeeza || response.IsNPG || response.MiGSAccountId != null && response.MiGSAccountId.Any()
                    || response.MPGSAccountId != null && response.MPGSAccountId.Any()
                    || response.CyberSourceAccountId != null && response.CyberSourceAccountId.Any()
                    || response.EPGAccountId != null
                    || response.TouchPointAccountId != null;
                // A usable channel only counts if the bank supports POS or e-commerce.
                response.IsAllowCard = response.IsAllowCard && (bankconfig.IsPos || bankconfig.IsEcommerce);
                // Points need card payments to be allowed and a points host configured on the
                // bank.
                response.IsAllowPoint = response.IsAllowCard && bankconfig.HostRefIdForPoints != null;
                // Tahweel and mVisa also need the bank's digital QR support plus the matching
                // per-wallet QR switch.
                response.IsAllowTahweel = response.IsAllowTahweel && bankconfig.IsDigQR && bankconfig.DigQR_IsTahweel;
                response.IsAllowmVisa = response.IsAllowmVisa && bankconfig.IsDigQR && bankconfig.DigQR_IsmVisa;
                // Benefit must be enabled on both the merchant and the bank.
                response.IsBenefit = response.IsBenefit && bankconfig.IsBenefit;
            }
            // Both the aggregated and the direct path reach this return with the bank gating
            // applied.
            return response;
        }
        
    }
}
