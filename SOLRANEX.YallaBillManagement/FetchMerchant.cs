/*
 * Loads one merchant by whichever identifier the request carries, then fills the response with its
 * related accounts, settlement and MDR data, bank flags, balance limit, documents and approval
 * lock state. The first lookup that applies wins, and if no merchant is found every enrichment
 * step is skipped. When aggregator services are requested, channel data replaces account ids on
 * the merchant before the account lookups read them, so that order must be kept.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.YallaBillMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Net.Mail;

namespace SOLRANEX.YallaBillManagement
{
    public class FetchMerchant : FetchMerchant<FetchMerchantReq, FetchMerchantRes>
    {
    }

    public class FetchMerchant<T, R> : YallaBillOperationBase<T, R>
       where T : FetchMerchantReq, new()
       where R : FetchMerchantRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Precedence is MerchantRefId, then AcquirerId, then MerchantId, then name with a
            // positive BankId; if no branch applies, Merchant is left as the response was
            // constructed.
            if (requestParameter.MerchantRefId > 0)
            {
                responseParameter.Merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId);
            }
            else if (!string.IsNullOrWhiteSpace(requestParameter.AcquirerId))
            {
                var acceptorIdMerchant = MerchantDBHelper.GetMerchantByAcquirerId(requestParameter.AcquirerId, requestParameter.BankId);
                // A merchant found by acquirer id is dropped unless its BankId equals the
                // request's. For example, a request BankId of 3 and a found BankId of 5 yields
                // null.
                responseParameter.Merchant = acceptorIdMerchant != null && acceptorIdMerchant.BankId == requestParameter.BankId ? acceptorIdMerchant : null;
            }
            else if (requestParameter.MerchantId > 0)
            {
                responseParameter.Merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);
            }
            else if (!string.IsNullOrEmpty(requestParameter.MerchantName) && requestParameter.BankId > 0)
            {
                responseParameter.Merchant = MerchantDBHelper.GetMerchantByMerchantName(requestParameter.MerchantName, requestParameter.BankId);
            }

            if (responseParameter.Merchant != null)
            {
                if (requestParameter.AggregatorServices)
                {
                    // Runs the channel operation in-process and copies its five values onto the
                    // merchant, overwriting what the database returned.
                    var serviceProvider = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq
                    {
                        Merchant = responseParameter.Merchant
                    });
                    responseParameter.Merchant.IsTahweel = serviceProvider.IsTahweel;
                    responseParameter.Merchant.IsmVisa = serviceProvider.IsmVisa;
                    responseParameter.Merchant.WalletAccountId = serviceProvider.WalletAccountId;
                    responseParameter.Merchant.mVisaAccountId = serviceProvider.mVisaAccountId;
                    responseParameter.Merchant.MasterPathAccountId = serviceProvider.MasterPathAccountId;
                }

                // Each related account below is loaded only when the merchant holds its id.
                if (responseParameter.Merchant.WalletAccountId != null)
                {
                    responseParameter.MerchantWalletAccount = WalletAccountDBHelper.GetWalletAccountById(responseParameter.Merchant.WalletAccountId ?? 0);
                }
                if (responseParameter.Merchant.TransactionLimitId != null)
                {
                    responseParameter.MerchantTransactionLimit = TransactionLimitDBHelper.GetTransactionLimit(responseParameter.Merchant.TransactionLimitId ?? 0);
                }
                if (responseParameter.Merchant.mVisaAccountId != null)
                {
                    responseParameter.MerchantmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(responseParameter.Merchant.mVisaAccountId ?? 0);
                }
                if (responseParameter.Merchant.MasterPathAccountId != null)
                {
                    responseParameter.MerchantMasterPathAccount = MasterVisaAccountDBHelper.GetMasterVisaAccount(responseParameter.Merchant.MasterPathAccountId ?? 0);
                }
                if (responseParameter.Merchant.AggregatorAccountId != null)
                {
                    responseParameter.MerchantAggregatorAccount = AggregatorAccountDBHelper.GetAggregatorAccount(responseParameter.Merchant.AggregatorAccountId ?? 0);
                }
                if (responseParameter.Merchant.SettlementId != null)
                {
                    // The settlement, the current-version MDR rows and the MDR exception templates
                    // are all keyed by the settlement id.
                    responseParameter.MerchantSettlementAccount = MerchantSettlementDBHelper.GetMerchantSettlement(responseParameter.Merchant.SettlementId.GetValueOrDefault());
                    responseParameter.MerchantMDRListData = MerchantMDRDBHelper.GetMerchantMDRByMerchantSettlementId(responseParameter.Merchant.SettlementId.Value, (int)VersionStatusEnum.CURRENT);
                    responseParameter.MerchantMDRExceptionalList = MerchantMDRExpTemplateDBHelper.GetMerchantMDRExpTemplateByMerchantSettlementId(responseParameter.Merchant.SettlementId.Value, (int)VersionStatusEnum.CURRENT);
                    var isBankMdrExceptionalAllowed = SysConfigurationManager.GetBankMDRExp(responseParameter.Merchant.BankId.GetValueOrDefault());
                    // True only when the bank parameter exists and its value upper-cases to TRUE,
                    // so "true" or "True" count; a missing parameter gives false.
                    responseParameter.IsBankMDRExp = isBankMdrExceptionalAllowed != null && isBankMdrExceptionalAllowed.ParamValue.ToUpper() == "TRUE" ? true : false;
                }

                var bankId = responseParameter.Merchant.BankId;
                if (bankId != null)
                {
                    // Domestic routing comes from the cached configuration of the merchant's bank.
                    var isBankDomestciRoute = CacheManager.Instance.GetBankConfiguration(responseParameter.Merchant.BankId.Value);
                    responseParameter.IsBankDomesticRoute = isBankDomestciRoute.DomesticRoute;
                }

                // Only SVA merchants get a maximum balance. It is converted from piasters using
                // GetDecimalFraction of the bank's default-currency parameter value, parsed as an
                // integer.
                if (responseParameter.Merchant.IsSVAAccount)
                {
                    var MerchantAMSBalanceData = AMSBalanceDBHelper.GetMerchantAMSBalance(responseParameter.Merchant.MerchantRefId);
                    if (MerchantAMSBalanceData != null)
                    {
                        if (MerchantAMSBalanceData.MaxBalanceLimit != null)
                        {
                            int feeAmountFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(responseParameter.Merchant.BankId.Value).ParamValue));
                            responseParameter.MaxBalanceLimit = SOLRANEX.Utilities.AmountConverter.ConvertFromPiaster(MerchantAMSBalanceData.MaxBalanceLimit, feeAmountFraction);
                        }
                    }
                }

                // Documents and the approval pipeline are looked up by MerchantRefId. The pipeline
                // query uses its string form, with bank id 0 when the merchant has no bank.
                responseParameter.MerchantDocuments = MerchantDocumentsDBHelper.GetAllMerchantDocuments(responseParameter.Merchant.MerchantRefId);
                var pipeline = ApprovalPipelineDBHelper.GetApprovalPipelineByMagicField(responseParameter.Merchant.MerchantRefId.ToString(), responseParameter.Merchant.BankId.GetValueOrDefault());

                // The merchant is locked while its pipeline is PENDING or REFER_BACK; no pipeline,
                // or any other status, leaves it unlocked.
                responseParameter.IsLockForPipelineApproval = pipeline != null && (pipeline.Status == (int)ApprovalPipelinesStatusEnum.PENDING || pipeline.Status == (int)ApprovalPipelinesStatusEnum.REFER_BACK) ? true : false;
            }
            // Success is Post even when no merchant was found, so callers must check Merchant for
            // null.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Post;
        }
    }
}
