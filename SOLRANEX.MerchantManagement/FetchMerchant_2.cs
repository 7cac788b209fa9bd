/*
 * Looks up one merchant by the first usable key in the request, then fills the response with
 * records and flags that hang off that merchant. The key precedence is reference id, acquirer id,
 * merchant id, and finally name together with bank. When a merchant is found, an optional channel
 * lookup runs first and may overwrite account ids on the merchant that the later account lookups
 * read. Those lookups then add settlement and fee data, bank flags, balance limit, documents,
 * child ids, approval lock state, a QR link and tokenization data. The response is marked
 * successful whether or not a merchant was found.
 */
using Common.DbPropertyLayer;
using Common.Message;
using Common.Message.Framework.core;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// The generic constraints let request and response types derived from the fetch messages reuse
    /// the same lookup logic.
    /// </summary>
    public class FetchMerchant<T, R> : TransformOperationBase<T, R>
        where T : FetchMerchantReq, new()
        where R : FetchMerchantRes, new()
    {
        /// <summary>
        /// Reads every lookup key from the request and writes results only into the response;
        /// nothing is returned.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Only the first matching branch runs. For example, MerchantRefId 0, a blank
            // AcquirerId and MerchantId 5 lead to GetMerchantByMerchantId(5). If no branch
            // matches, Merchant stays at its default.
            if (requestParameter.MerchantRefId > 0)
            {
                responseParameter.Merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId, requestParameter.IncludeDeleted);
            }
            else if (!string.IsNullOrWhiteSpace(requestParameter.AcquirerId))
            {
                // BankId is passed as given here, so it may be 0, unlike the name lookup below,
                // which requires a positive bank id.
                responseParameter.Merchant = MerchantDBHelper.GetMerchantByAcquirerId(requestParameter.AcquirerId, requestParameter.BankId);
            }
            else if (requestParameter.MerchantId > 0)
            {
                responseParameter.Merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);
            }
            else if (!string.IsNullOrEmpty(requestParameter.MerchantName) && requestParameter.BankId > 0)
            {
                // IsNullOrEmpty is used here, so a whitespace-only name still reaches the name
                // lookup when BankId is positive.
                responseParameter.Merchant = MerchantDBHelper.GetMerchantByMerchantName(requestParameter.MerchantName, requestParameter.BankId);
            }
            if (responseParameter.Merchant != null)
            {
                if (requestParameter.AggregatorServices)
                {
                    // This must run before the account lookups below, because the wallet, mVisa
                    // and MasterPath ids copied onto the merchant here decide which of those
                    // lookups run.
                    var merchantChannelRes = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq
                    {
                        Merchant = responseParameter.Merchant
                    });
                    responseParameter.Merchant.IsTahweel = merchantChannelRes.IsTahweel;
                    responseParameter.Merchant.IsmVisa = merchantChannelRes.IsmVisa;
                    responseParameter.Merchant.WalletAccountId = merchantChannelRes.WalletAccountId;
                    responseParameter.Merchant.mVisaAccountId = merchantChannelRes.mVisaAccountId;
                    responseParameter.Merchant.MasterPathAccountId = merchantChannelRes.MasterPathAccountId;
                }

                if (responseParameter.Merchant.WalletAccountId.HasValue)
                {
                    responseParameter.MerchantWalletAccount = WalletAccountDBHelper.GetWalletAccountById(responseParameter.Merchant.WalletAccountId.GetValueOrDefault());
                }
                if (responseParameter.Merchant.TransactionLimitId.HasValue)
                {
                    responseParameter.MerchantTransactionLimit = TransactionLimitDBHelper.GetTransactionLimit(responseParameter.Merchant.TransactionLimitId.GetValueOrDefault());
                }
                // A missing BankId is passed as 0. A null list from any of these three lookups is
                // replaced by an empty list, so these three properties are never null once a
                // merchant is found.
                var miGSAccounts = MiGSAccountDBHelper.GetMiGSAccountByMerchantRefId(responseParameter.Merchant.MerchantRefId, responseParameter.Merchant.BankId.GetValueOrDefault());
                responseParameter.MerchantMiGSAccount = miGSAccounts != null ? miGSAccounts : new List<MiGSAccountVM>();

                var mPGSAccounts = MPGSAccountDBHelper.GetMPGSAccountByMerchantRefId(responseParameter.Merchant.MerchantRefId, responseParameter.Merchant.BankId.GetValueOrDefault());
                responseParameter.MerchantMPGSAccount = mPGSAccounts != null ? mPGSAccounts : new List<MPGSAccountVM>();

                var cyberSourceAccounts = CyberSourceAccountDBHelper.GetCyberSourceAccountByMerchantRefId(responseParameter.Merchant.MerchantRefId, responseParameter.Merchant.BankId.GetValueOrDefault());
                responseParameter.MerchantCyberSourceAccount = cyberSourceAccounts != null ? cyberSourceAccounts : new List<CyberSourceAccountVM>();

                if (responseParameter.Merchant.ApplePayAccountId.HasValue)
                {
                    responseParameter.ApplePayAccount = ApplePayAccountDBHelper.GetApplePayAccount(responseParameter.Merchant.ApplePayAccountId.GetValueOrDefault());
                }
                if (responseParameter.Merchant.TouchPointAccountId.HasValue)
                {
                    responseParameter.MerchantTouchPointAccount = TouchPointAccountDBHelper.GetTouchPointAccount(responseParameter.Merchant.TouchPointAccountId.GetValueOrDefault());
                }
                if (responseParameter.Merchant.EPGAccountId.HasValue)
                {
                    responseParameter.MerchantEPGAccount = EPGAccountDBHelper.GetEPGAccount(responseParameter.Merchant.EPGAccountId.GetValueOrDefault());
                }
                if(responseParameter.Merchant.UPGAccountId.HasValue)
                {
                    responseParameter.UPGAccountData = UPGAccountDataDBHelper.GetUPGAccountData(responseParameter.Merchant.UPGAccountId.GetValueOrDefault());
                }
                if (responseParameter.Merchant.mVisaAccountId.HasValue)
                {
                    responseParameter.MerchantmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(responseParameter.Merchant.mVisaAccountId.GetValueOrDefault());
                }
                if (responseParameter.Merchant.BenefitAccountId.HasValue)
                {
                    responseParameter.MerchantBenefitAccount = BenefitAccountDBHelper.GetBenefitAccount(responseParameter.Merchant.BenefitAccountId.GetValueOrDefault());
                }
                if(responseParameter.Merchant.MasterPathAccountId.HasValue)
                {
                    responseParameter.MerchantMasterPathAccount = MasterVisaAccountDBHelper.GetMasterVisaAccount(responseParameter.Merchant.MasterPathAccountId.GetValueOrDefault());
                }
                if (responseParameter.Merchant.AggregatorAccountId.HasValue)
                {
                    responseParameter.MerchantAggregatorAccount = AggregatorAccountDBHelper.GetAggregatorAccount(responseParameter.Merchant.AggregatorAccountId.GetValueOrDefault());
                }
                if (responseParameter.Merchant.MomoPayAccountId.HasValue)
                {
                    responseParameter.MomoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(responseParameter.Merchant.MomoPayAccountId.GetValueOrDefault());
                }
                // The settlement account, MDR list, exceptional MDR list and bank MDR flag are all
                // filled only when the merchant has a settlement id.
                if (responseParameter.Merchant.SettlementId.HasValue)
                {
                    responseParameter.MerchantSettlementAccount = MerchantSettlementDBHelper.GetMerchantSettlement(responseParameter.Merchant.SettlementId.GetValueOrDefault());
                    responseParameter.MerchantMDRListData = MerchantMDRDBHelper.GetMerchantMDRByMerchantSettlementId(responseParameter.Merchant.SettlementId.Value, 0);
                    responseParameter.MerchantMDRExceptionalList = MerchantMDRExpTemplateDBHelper.GetMerchantMDRExpTemplateByMerchantSettlementId(responseParameter.Merchant.SettlementId.Value, 0);
                    ConfParameter param = SysConfigurationManager.GetBankMDRExp(responseParameter.Merchant.BankId.GetValueOrDefault());
                    // The flag is true only when the parameter exists and its value upper-cases to
                    // "TRUE". For example, "true" gives true, while "yes" or a missing parameter
                    // gives false.
                    responseParameter.IsBankMDRExp = param != null && param.ParamValue.ToUpper() == "TRUE";

                }
                // Without a BankId, both bank route flags keep their defaults.
                if (responseParameter.Merchant.BankId.HasValue)
                {
                    var bank = CacheManager.Instance.GetBankConfiguration(responseParameter.Merchant.BankId.GetValueOrDefault());
                    responseParameter.IsBankDomesticRoute = bank.DomesticRoute;
                    responseParameter.IsBankYallaPay = bank.YallaPay;
                }
                // MaxBalanceLimit is set only for SVA merchants that have a balance record with a
                // limit; otherwise it keeps its default.
                if (responseParameter.Merchant.IsSVAAccount)
                {
                    AMSBalance amsBalanceCredit = AMSBalanceDBHelper.GetMerchantAMSBalance(responseParameter.Merchant.MerchantRefId);
                    if (amsBalanceCredit != null)
                    {
                        if (amsBalanceCredit.MaxBalanceLimit.HasValue)
                        {
                            // The decimal fraction of the bank's default currency scales the
                            // stored piaster amount into the amount written to the response.
                            int decimalFactore = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(responseParameter.Merchant.BankId.Value).ParamValue));
                            responseParameter.MaxBalanceLimit = SOLRANEX.Utilities.AmountConverter.ConvertFromPiaster(amsBalanceCredit.MaxBalanceLimit.GetValueOrDefault(), decimalFactore);
                        }
                    }

                }

                // Each non-blank document FilePath is replaced in place with its encrypted form
                // before the response leaves. Blank paths are left untouched.
                responseParameter.MerchantDocuments = MerchantDocumentsDBHelper.GetAllMerchantDocuments(responseParameter.Merchant.MerchantRefId);

                if (responseParameter.MerchantDocuments != null && responseParameter.MerchantDocuments.Any())
                {
                    foreach (var item in responseParameter.MerchantDocuments)
                    {
                        if (!string.IsNullOrWhiteSpace(item.FilePath))
                        {
                            item.FilePath= RC4DataEncryption.EncryptData(item.FilePath);
                        }
                    }
                }

                // Child merchant ids are looked up by this merchant's reference id.
                responseParameter.SubMerchantIds = MerchantDBHelper.GetChildMerchantIds(responseParameter.Merchant.MerchantRefId);

                //Check if Merchant Modify process is Locked or not
                ApprovalPipeline approvalPipeline = ApprovalPipelineDBHelper.GetApprovalPipelineByMagicField(Convert.ToString(responseParameter.Merchant.MerchantRefId), responseParameter.Merchant.BankId.GetValueOrDefault());
                // The merchant counts as locked only when a pipeline record keyed by the reference
                // id text and bank exists with status 0 or 3.
                responseParameter.IsLockForPipelineApproval = approvalPipeline != null && (approvalPipeline.Status == 0 || approvalPipeline.Status == 3) ? true : false;

                if(responseParameter.Merchant.QRLink)
                {
                    var rootUrl = SysConfigurationManager.GetConfParameterValue(Common.Constants.ConfParameterConstants.BraroNiaRoot);
                    // The merchant id and name are appended as they are. For example, root "R", id
                    // 12 and name "Shop" give "R/?q=12_Shop".
                    var qrUrl = rootUrl + "/?q=" + responseParameter.Merchant.MerchantId.ToString() + "_" + responseParameter.Merchant.MerchantName;
                    responseParameter.QRLinkURL = qrUrl;
                }
                if (responseParameter.Merchant.TokenizationAccountId.HasValue)
                {
                    responseParameter.TokenizationAccount = TokenizationAccountDBHelper.GetTokenizationAccount(responseParameter.Merchant.TokenizationAccountId.GetValueOrDefault());
                }
            }
            // Success is set even when no merchant matched, so callers must check Merchant for
            // null.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
