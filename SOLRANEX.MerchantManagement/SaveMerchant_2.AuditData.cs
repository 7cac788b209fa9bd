/*
 * Builds the "before" snapshot of a merchant save for the audit trail, then locks the merchant's
 * data record. For a new merchant the snapshot is a blank template: a default MDR grid plus
 * placeholder entries sized from the request. For an existing merchant it loads the stored
 * merchant and its account, settlement, MDR, exceptional-rule, template, balance and document
 * sections, merging stored rows with the request's rows by Id. The result goes to
 * CurrentDataForAudit, and readable channel, terminal-type and file-name lists go to the ForAudit
 * fields on the same instance. The method shares merchantForAudit, serviceLogs and profile with
 * the rest of the partial class, and the lock step runs last, after the snapshot is stored.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R>
    where T : SaveMerchantReq, new()
    where R : SaveMerchantRes, new()
    {

        /// <summary>
        /// The request is only read here: nothing on it is assigned. Its contents decide which
        /// stored rows are copied and how many blank placeholders are added. Objects loaded from
        /// the database, by contrast, are edited and placed straight into the snapshot.
        /// </summary>
        public override void FillCurrentDataForAudit(T request)
        {
            // Every database step below is wrapped in Start and End lines that carry MerchantId,
            // MerchantRefId and the local time. The serviceLogs buffer therefore shows how long
            // each lookup took and which step was last reached if a call throws.
            serviceLogs.AppendLine($"--- Start FillCurrentDataForAudit  MerchantId:{request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
            // The snapshot is built as a concrete SaveMerchantReq, not as T, and is cast to T only
            // when it is stored at the end.
            SaveMerchantReq saveMerchantReq = new SaveMerchantReq();

            // A positive MerchantRefId marks an existing merchant. When it is zero or negative no
            // lookup runs, and the branch below then depends on whatever merchantForAudit already
            // holds.
            if (request.Merchant.MerchantRefId > 0)
            {
                serviceLogs.AppendLine($"--- Start Get Merchant Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // The stored merchant is kept in a field because the else branch reads its
                // foreign-key ids (AggregatorAccountId, SettlementId, WalletAccountId and the
                // others) to load each related section.
                this.merchantForAudit = MerchantDBHelper.GetMerchant(request.Merchant.MerchantRefId, false);
                serviceLogs.AppendLine($"--- End Get Merchant Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
            }

            // With no stored merchant, the snapshot becomes a template of blank section objects.
            // Compared with the incoming request, every value then reads as newly added. List
            // sections are given one empty entry per request entry, so item counts line up with
            // the request.
            if (this.merchantForAudit == null)
            {
                saveMerchantReq.Merchant = new Merchant();
                saveMerchantReq.MerchantWalletAccount = new WalletAccount();
                saveMerchantReq.MerchantMiGSAccount = new List<MiGSAccountVM>();
                saveMerchantReq.MerchantMPGSAccount = new List<MPGSAccountVM>();
                saveMerchantReq.MerchantCyberSourceAccount = new List<CyberSourceAccountVM>();
                saveMerchantReq.MerchantMasterPassAccount = new MasterVisaAccount();
                saveMerchantReq.MerchantmVisaAccount = new Common.DbPropertyLayer.mVisaAccount();
                saveMerchantReq.MerchantTransactionLimit = new TransactionLimit();
                saveMerchantReq.MerchantSettlementData = new MerchantSettlement();
                saveMerchantReq.MerchantAggregatorAccount = new AggregatorAccount();
                saveMerchantReq.TouchPointAccount = new TouchPointAccount();
                saveMerchantReq.MomoPayAccount = new MomoPayAccount();
                saveMerchantReq.TokenizationAccount = new TokenizationAccount();
                saveMerchantReq.UPGAccountData = new UPGAccountData();


                saveMerchantReq.MerchantMDRListData = new List<MerchantMDR>();
                // The default MDR grid pairs every terminal type in this list with each of the
                // four card schemes added in the loop below.
                List<TerminalTypes> terminalTypeList = new List<TerminalTypes>()
                    {
                        TerminalTypes.POS,
                        TerminalTypes.NON_MADA_POS,
                        TerminalTypes.OTHER_POS,
                        TerminalTypes.MOTO,
                    };
                // Both sides are upper-cased, so the environment name matches TEST regardless of
                // case. Only in that environment do the two extra terminal types join the grid.
                if (Resources.SOLRANEX_App_GlobalResources.EnvironmentName.ToUpper() == EnvironmentName.TEST.ToString().ToUpper())
                {
                    terminalTypeList.Add(TerminalTypes.AEPS);
                    terminalTypeList.Add(TerminalTypes.MicroATM);

                }
                // Worked count: outside TEST the loop yields 4 terminal types × 4 schemes = 16
                // MerchantMDR rows. In TEST it yields 6 × 4 = 24. Each row sets only MDRType and
                // TerminalTypeId; every other field keeps its default.
                foreach (var item in terminalTypeList)
                {
                    saveMerchantReq.MerchantMDRListData.Add(
                        new MerchantMDR()
                        {
                            MDRType = (int)MDRTypes.MADA,
                            TerminalTypeId = (int)item
                        });
                    saveMerchantReq.MerchantMDRListData.Add(
                        new MerchantMDR()
                        {
                            MDRType = (int)MDRTypes.VISA,
                            TerminalTypeId = (int)item
                        });
                    saveMerchantReq.MerchantMDRListData.Add(
                        new MerchantMDR()
                        {
                            MDRType = (int)MDRTypes.MasterCard,
                            TerminalTypeId = (int)item
                        });
                    saveMerchantReq.MerchantMDRListData.Add(
                        new MerchantMDR()
                        {
                            MDRType = (int)MDRTypes.AMEX,
                            TerminalTypeId = (int)item
                        });
                }


                // For the three gateway account lists, one empty entry is added per request entry,
                // so the snapshot has the same number of items as the request but holds no values.
                // A null or empty request list leaves the snapshot list empty.
                if (request.MerchantCyberSourceAccount != null && request.MerchantCyberSourceAccount.Any())
                {
                    foreach (var item in request.MerchantCyberSourceAccount)
                    {
                        saveMerchantReq.MerchantCyberSourceAccount.Add(
                        new CyberSourceAccountVM()
                        {

                        });
                    }
                }
                if (request.MerchantMPGSAccount != null && request.MerchantMPGSAccount.Any())
                {
                    foreach (var item in request.MerchantMPGSAccount)
                    {
                        saveMerchantReq.MerchantMPGSAccount.Add(
                        new MPGSAccountVM()
                        {

                        });
                    }
                }
                if (request.MerchantMiGSAccount != null && request.MerchantMiGSAccount.Any())
                {
                    foreach (var item in request.MerchantMiGSAccount)
                    {
                        saveMerchantReq.MerchantMiGSAccount.Add(
                        new MiGSAccountVM()
                        {

                        });
                    }
                }
                // Exceptional-rule templates are copied from the request with only ChanelId and
                // TerminalTypeId. The two audit name lists are recreated first, so names from an
                // earlier call on this instance do not carry over.
                saveMerchantReq.MerchantMDRExpTemplate = new List<MerchantMDRExpTemplate>();
                this.MDRExceptionalListChannelTemplateForAudit = new List<string>();
                this.MDRExceptionalListTerminalTypeTemplateForAudit = new List<string>();
                if (request.MerchantMDRExpTemplate != null && request.MerchantMDRExpTemplate.Any())
                {
                    foreach (var item in request.MerchantMDRExpTemplate)
                    {
                        saveMerchantReq.MerchantMDRExpTemplate.Add(
                        new MerchantMDRExpTemplate()
                        {
                            ChanelId = item.ChanelId,
                            TerminalTypeId = item.TerminalTypeId
                        });
                        // The stored ints are cast to the MDRTypes and TerminalTypes enums and
                        // turned into names. A value with no matching enum member prints as its
                        // number, as Enum.ToString does. Both name lists stay index-aligned with
                        // the template list.
                        this.MDRExceptionalListChannelTemplateForAudit.Add(((MDRTypes)item.ChanelId).ToString());
                        this.MDRExceptionalListTerminalTypeTemplateForAudit.Add(((TerminalTypes)item.TerminalTypeId).ToString());
                    }
                }
                // Same pattern for exceptional MDR rows, with IsDeleted set to false on each copy.
                saveMerchantReq.MerchantMDRExceptional = new List<MerchantMDRExceptionalVM>();
                this.MDRExceptionalListChannelForAudit = new List<string>();
                this.MDRExceptionalListTerminalTypeForAudit = new List<string>();
                if (request.MerchantMDRExceptional != null && request.MerchantMDRExceptional.Any())
                {
                    foreach (var item in request.MerchantMDRExceptional)
                    {
                        saveMerchantReq.MerchantMDRExceptional.Add(
                        new MerchantMDRExceptionalVM()
                        {
                            ChanelId = item.ChanelId,
                            IsDeleted = false,
                            TerminalTypeId = item.TerminalTypeId
                        });
                        this.MDRExceptionalListChannelForAudit.Add(((MDRTypes)item.ChanelId).ToString());
                        this.MDRExceptionalListTerminalTypeForAudit.Add(((TerminalTypes)item.TerminalTypeId).ToString());
                    }
                }

                // MaxBalanceLimit is nullable; an unset value is forced to zero so the audit shows
                // 0 rather than an empty value.
                if (!saveMerchantReq.MaxBalanceLimit.HasValue)
                {
                    saveMerchantReq.MaxBalanceLimit = decimal.Zero;
                }
                // Only a blank document object is stored per request document. The request's file
                // names go to MerchantDocumentsListForAudit in the same order, so index i in both
                // lists refers to the same upload.
                this.MerchantDocumentsListForAudit = new List<string>();
                saveMerchantReq.MerchantDocuments = new List<MerchantDocuments>();
                if (request.MerchantDocuments != null && request.MerchantDocuments.Any())
                {
                    foreach (var itemMerchantDocument in request.MerchantDocuments)
                    {
                        saveMerchantReq.MerchantDocuments.Add(new MerchantDocuments());
                        MerchantDocumentsListForAudit.Add(itemMerchantDocument.FileName);
                    }
                }
            }
            else
            {
                // The fetched merchant object itself becomes the snapshot's Merchant. The three
                // fields cleared below are therefore also cleared on merchantForAudit, which holds
                // the same reference.
                saveMerchantReq.Merchant = this.merchantForAudit;
                saveMerchantReq.Merchant.BankName = null;
                saveMerchantReq.Merchant.CategoryCodeName = null;
                saveMerchantReq.Merchant.Terminals = 0;

                serviceLogs.AppendLine($"--- Start Get GetAggregatorAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // Unlike most sections below, this lookup has no HasValue guard, so a missing
                // AggregatorAccountId is passed as 0.
                saveMerchantReq.MerchantAggregatorAccount = AggregatorAccountDBHelper.GetAggregatorAccount(this.merchantForAudit.AggregatorAccountId.GetValueOrDefault());
                serviceLogs.AppendLine($"--- End Get GetAggregatorAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // Every section below follows one rule. Load the stored row when the merchant
                // holds its id; if nothing was loaded but the request carries that section, put an
                // empty object in its place. A section absent from both keeps whatever the new
                // SaveMerchantReq holds.
                if(saveMerchantReq.MerchantAggregatorAccount == null && request.MerchantAggregatorAccount != null)
                {
                    saveMerchantReq.MerchantAggregatorAccount = new AggregatorAccount();
                }

                serviceLogs.AppendLine($"--- Start Get GetMPGSAccountByMerchantRefId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // The MPGS, MiGS and CyberSource lists are looked up by MerchantRefId and the
                // stored BankId, with a missing BankId passed as 0. They have no HasValue guard.
                saveMerchantReq.MerchantMPGSAccount = MPGSAccountDBHelper.GetMPGSAccountByMerchantRefId(this.merchantForAudit.MerchantRefId, this.merchantForAudit.BankId.GetValueOrDefault());
                if (saveMerchantReq.MerchantMPGSAccount == null && request.MerchantMPGSAccount != null)
                {
                    saveMerchantReq.MerchantMPGSAccount = new List<MPGSAccountVM>();
                }
                serviceLogs.AppendLine($"--- End Get GetMPGSAccountByMerchantRefId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get MerchantMasterPassAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                if (this.merchantForAudit.MasterPathAccountId.HasValue)
                {
                    saveMerchantReq.MerchantMasterPassAccount = MasterVisaAccountDBHelper.GetMasterVisaAccount(this.merchantForAudit.MasterPathAccountId.GetValueOrDefault());

                }
                if (saveMerchantReq.MerchantMasterPassAccount == null && request.MerchantMasterPassAccount != null)
                {
                    saveMerchantReq.MerchantMasterPassAccount = new MasterVisaAccount();
                }
                serviceLogs.AppendLine($"--- End Get MerchantMasterPassAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get GetMiGSAccountByMerchantRefId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                saveMerchantReq.MerchantMiGSAccount = MiGSAccountDBHelper.GetMiGSAccountByMerchantRefId(this.merchantForAudit.MerchantRefId, this.merchantForAudit.BankId.GetValueOrDefault());
                if (saveMerchantReq.MerchantMiGSAccount == null && request.MerchantMiGSAccount != null)
                {
                    saveMerchantReq.MerchantMiGSAccount = new List<MiGSAccountVM>();
                }
                serviceLogs.AppendLine($"--- End Get GetMiGSAccountByMerchantRefId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get GetMerchantSettlement Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // Settlement loads only when SettlementId is set. The same id, or 0 when it is
                // missing, also keys the MDR, exceptional-rule and template lookups further down.
                if (this.merchantForAudit.SettlementId.HasValue)
                {
                    saveMerchantReq.MerchantSettlementData = MerchantSettlementDBHelper.GetMerchantSettlement(this.merchantForAudit.SettlementId.GetValueOrDefault());
                }
                if (saveMerchantReq.MerchantSettlementData == null && request.MerchantSettlementData != null)
                {
                    saveMerchantReq.MerchantSettlementData = new MerchantSettlement();
                }
                serviceLogs.AppendLine($"--- End Get GetMerchantSettlement Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get MerchantTransactionLimit Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                if (this.merchantForAudit.TransactionLimitId.HasValue)
                {
                    saveMerchantReq.MerchantTransactionLimit = TransactionLimitDBHelper.GetTransactionLimit(merchantForAudit.TransactionLimitId.GetValueOrDefault());
                }
                if (saveMerchantReq.MerchantTransactionLimit == null && request.MerchantTransactionLimit != null)
                {
                    saveMerchantReq.MerchantTransactionLimit = new TransactionLimit();
                }
                serviceLogs.AppendLine($"--- End Get MerchantTransactionLimit Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get GetCyberSourceAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                saveMerchantReq.MerchantCyberSourceAccount = CyberSourceAccountDBHelper.GetCyberSourceAccountByMerchantRefId(this.merchantForAudit.MerchantRefId, this.merchantForAudit.BankId.GetValueOrDefault());
                if (saveMerchantReq.MerchantCyberSourceAccount == null && request.MerchantCyberSourceAccount != null)
                {
                    saveMerchantReq.MerchantCyberSourceAccount = new List<CyberSourceAccountVM>();
                }
                serviceLogs.AppendLine($"--- End Get GetCyberSourceAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                

                serviceLogs.AppendLine($"--- Start Get GetTouchPointAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                if (this.merchantForAudit.TouchPointAccountId.HasValue)
                {
                    saveMerchantReq.TouchPointAccount = TouchPointAccountDBHelper.GetTouchPointAccount(this.merchantForAudit.TouchPointAccountId.GetValueOrDefault());
                }
                if (saveMerchantReq.TouchPointAccount == null && request.TouchPointAccount != null)
                {
                    saveMerchantReq.TouchPointAccount = new TouchPointAccount();
                }
                serviceLogs.AppendLine($"--- End Get GetTouchPointAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get GetEPGAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // The new-merchant template above sets no EPGAccount, so only this branch fills it
                // from storage.
                if (this.merchantForAudit.EPGAccountId.HasValue)
                {
                    saveMerchantReq.EPGAccount = EPGAccountDBHelper.GetEPGAccount(this.merchantForAudit.EPGAccountId.GetValueOrDefault());
                }
                if (saveMerchantReq.EPGAccount == null && request.EPGAccount != null)
                {
                    saveMerchantReq.EPGAccount = new EPGAccount();
                }
                serviceLogs.AppendLine($"--- End Get GetEPGAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get GetWalletAccountById Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                if (this.merchantForAudit.WalletAccountId.HasValue)
                {
                    saveMerchantReq.MerchantWalletAccount = WalletAccountDBHelper.GetWalletAccountById(this.merchantForAudit.WalletAccountId.GetValueOrDefault());
                }
                if (saveMerchantReq.MerchantWalletAccount == null && request.MerchantWalletAccount != null)
                {
                    saveMerchantReq.MerchantWalletAccount = new WalletAccount();
                }
                serviceLogs.AppendLine($"--- End Get GetWalletAccountById Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get GetmVisaAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                if (this.merchantForAudit.mVisaAccountId.HasValue)
                {
                    saveMerchantReq.MerchantmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(this.merchantForAudit.mVisaAccountId.GetValueOrDefault());

                }
                if (saveMerchantReq.MerchantmVisaAccount == null && request.MerchantmVisaAccount != null)
                {
                    saveMerchantReq.MerchantmVisaAccount = new Common.DbPropertyLayer.mVisaAccount();
                }
                serviceLogs.AppendLine($"--- End Get GetmVisaAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get GetMerchantMDRByMerchantSettlementId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // Stored MDR rows are read by settlement id, and without a SettlementId no query
                // runs for this section.
                if (this.merchantForAudit.SettlementId.HasValue)
                {
                    saveMerchantReq.MerchantMDRListData = MerchantMDRDBHelper.GetMerchantMDRByMerchantSettlementId(this.merchantForAudit.SettlementId.GetValueOrDefault(), 0);
                }
                if (saveMerchantReq.MerchantMDRListData == null && request.MerchantMDRListData != null)
                {
                    saveMerchantReq.MerchantMDRListData = new List<MerchantMDR>();
                }
                serviceLogs.AppendLine($"--- End Get GetMerchantMDRByMerchantSettlementId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get MomoPayAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                if (this.merchantForAudit.MomoPayAccountId.HasValue)
                {
                    saveMerchantReq.MomoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(this.merchantForAudit.MomoPayAccountId.GetValueOrDefault());
                }
                if (saveMerchantReq.MomoPayAccount == null && request.MomoPayAccount != null)
                {
                    saveMerchantReq.MomoPayAccount = new MomoPayAccount();
                }
                serviceLogs.AppendLine($"--- End Get MomoPayAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get UPGAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                if (this.merchantForAudit.UPGAccountId.HasValue)
                {
                    // This call receives the nullable UPGAccountId itself, not its
                    // GetValueOrDefault value.
                    saveMerchantReq.UPGAccountData = UPGAccountDataDBHelper.GetUPGAccountData(this.merchantForAudit.UPGAccountId);
                }
                if (saveMerchantReq.UPGAccountData == null && request.UPGAccountData != null)
                {
                    saveMerchantReq.UPGAccountData = new UPGAccountData();
                }
                serviceLogs.AppendLine($"--- End Get UPGAccount Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get TokenizationAccountId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                if (this.merchantForAudit.TokenizationAccountId.HasValue)
                {
                    saveMerchantReq.TokenizationAccount = TokenizationAccountDBHelper.GetTokenizationAccount(this.merchantForAudit.TokenizationAccountId.GetValueOrDefault());
                }
                if (saveMerchantReq.TokenizationAccount == null && request.TokenizationAccount != null)
                {
                    saveMerchantReq.TokenizationAccount = new TokenizationAccount();
                }
                serviceLogs.AppendLine($"--- End Get TokenizationAccountId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start Get GetAllMerchantMDRExceptionalByMerchantSettlementId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // The exceptional list starts empty and is filled by merging stored rows with
                // request rows. The query runs even without SettlementId, passing 0.
                saveMerchantReq.MerchantMDRExceptional = new List<MerchantMDRExceptionalVM>();
                List<MerchantMDRExceptionalVM> merchantMDRExceptionalDbList = MerchantMDRExceptionalDBHelper.GetAllMerchantMDRExceptionalByMerchantSettlementId(this.merchantForAudit.SettlementId.GetValueOrDefault(), 0);
                serviceLogs.AppendLine($"--- End Get GetAllMerchantMDRExceptionalByMerchantSettlementId Data from DB MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                serviceLogs.AppendLine($"--- Start MerchantMDRExceptional MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // Three cases are handled: stored rows exist, only request rows exist, or neither
                // exists. Each case sets the list differently, and the name lists below are built
                // from whatever results.
                if (merchantMDRExceptionalDbList != null && merchantMDRExceptionalDbList.Any())
                {
                    if (request.MerchantMDRExceptional != null && request.MerchantMDRExceptional.Any())
                    {
                        foreach (var requestMerchantMDRExceptional in request.MerchantMDRExceptional)
                        {

                            // A request row with a positive Id that matches a stored row
                            // contributes the stored row unchanged, so the audit shows old values
                            // for rows being edited. An unknown positive Id, or a zero Id, becomes
                            // a new row holding only channel and terminal type.
                            if (requestMerchantMDRExceptional.Id > 0)
                            {
                                var sameMerchantMDRExceptionalWithIdGreaterThanZero = merchantMDRExceptionalDbList.FirstOrDefault(s => s.Id == requestMerchantMDRExceptional.Id);
                                if (sameMerchantMDRExceptionalWithIdGreaterThanZero != null)
                                {
                                    saveMerchantReq.MerchantMDRExceptional.Add(sameMerchantMDRExceptionalWithIdGreaterThanZero);
                                }
                                else
                                {
                                    saveMerchantReq.MerchantMDRExceptional.Add(
                                        new MerchantMDRExceptionalVM()
                                        {
                                            ChanelId = requestMerchantMDRExceptional.ChanelId,
                                            IsDeleted = false,
                                            TerminalTypeId = requestMerchantMDRExceptional.TerminalTypeId
                                        });
                                }
                            }
                            else
                            {
                                saveMerchantReq.MerchantMDRExceptional.Add(
                                        new MerchantMDRExceptionalVM()
                                        {
                                            ChanelId = requestMerchantMDRExceptional.ChanelId,
                                            IsDeleted = false,
                                            TerminalTypeId = requestMerchantMDRExceptional.TerminalTypeId
                                        });
                            }
                        }

                        // Stored rows that the request did not mention are appended after the
                        // request-driven rows. Example: stored Ids 5 and 7, and request rows with
                        // Id 5 and Id 0. The loop gives [stored 5, new row]; the collected Ids are
                        // 5 and the new row's Id; stored 7 is then appended, giving three rows.
                        List<long> merchantMDRExpIds = new List<long>();
                        if (saveMerchantReq.MerchantMDRExceptional.Any())
                        {
                            merchantMDRExpIds.AddRange(saveMerchantReq.MerchantMDRExceptional.Select(d => d.Id));
                        }
                        var lastMerchantMDRExpTemplate = merchantMDRExceptionalDbList.Where(s => !merchantMDRExpIds.Contains(s.Id));

                        if (lastMerchantMDRExpTemplate != null && lastMerchantMDRExpTemplate.Any())
                        {
                            saveMerchantReq.MerchantMDRExceptional.AddRange(lastMerchantMDRExpTemplate);
                        }

                    }
                    else if (request.Merchant.IsMDRExp == true)
                    {
                        saveMerchantReq.MerchantMDRExceptional = merchantMDRExceptionalDbList;
                    }
                    else if (request.Merchant.IsMDRExp == false)
                    {
                        saveMerchantReq.MerchantMDRExceptional = null;
                    }

                }
                else if (request.MerchantMDRExceptional != null && request.MerchantMDRExceptional.Any())
                {
                    foreach (var requestMerchantMDRExceptional in request.MerchantMDRExceptional)
                    {
                        saveMerchantReq.MerchantMDRExceptional.Add(
                                        new MerchantMDRExceptionalVM()
                                        {
                                            ChanelId = requestMerchantMDRExceptional.ChanelId,
                                            RuleOrder = string.Empty,
                                            IsDeleted = false,
                                            TerminalTypeId = requestMerchantMDRExceptional.TerminalTypeId
                                        });
                    }

                }
                else
                {
                    // Neither stored nor request rows: the list is null, not empty, and the name
                    // loop below then adds nothing.
                    saveMerchantReq.MerchantMDRExceptional = null;
                }
                serviceLogs.AppendLine($"--- End MerchantMDRExceptional MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

                // The channel and terminal-type name lists are rebuilt from the final merged list.
                // They stay index-aligned with it and replace anything left from the new-merchant
                // path.
                this.MDRExceptionalListChannelForAudit = new List<string>();
                this.MDRExceptionalListTerminalTypeForAudit = new List<string>();
                if (saveMerchantReq.MerchantMDRExceptional != null)
                {
                    foreach (var item in saveMerchantReq.MerchantMDRExceptional)
                    {
                        this.MDRExceptionalListChannelForAudit.Add(((MDRTypes)item.ChanelId).ToString());
                        this.MDRExceptionalListTerminalTypeForAudit.Add(((TerminalTypes)item.TerminalTypeId).ToString());
                    }
                }

                serviceLogs.AppendLine($"--- Start GetMerchantMDRExpTemplateByMerchantSettlementId MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                // Templates are merged like the exceptional rows above, with two differences:
                // unmatched request Ids add nothing, and leftover stored rows need a channel and
                // terminal-type match.
                saveMerchantReq.MerchantMDRExpTemplate = new List<MerchantMDRExpTemplate>();
                var merchantMDRExpTempDbList = MerchantMDRExpTemplateDBHelper.GetMerchantMDRExpTemplateByMerchantSettlementId(this.merchantForAudit.SettlementId.GetValueOrDefault(), 0);
                if (merchantMDRExpTempDbList != null && merchantMDRExpTempDbList.Any())
                {
                    if (request.MerchantMDRExpTemplate != null && request.MerchantMDRExpTemplate.Any())
                    {
                        foreach (var merchantMDRExpTemp in request.MerchantMDRExpTemplate)
                        {
                            // Only a positive Id that matches a stored template adds anything in
                            // this first pass. Unknown or zero Ids are skipped here.
                            if (merchantMDRExpTemp.Id > 0)
                            {
                                var sameMerchantMDRExceptionalWithIdGreaterThanZero = merchantMDRExpTempDbList.FirstOrDefault(s => s.Id == merchantMDRExpTemp.Id);
                                if (sameMerchantMDRExceptionalWithIdGreaterThanZero != null)
                                {
                                    saveMerchantReq.MerchantMDRExpTemplate.Add(sameMerchantMDRExceptionalWithIdGreaterThanZero);
                                }
                            }
                        }

                        List<long> merchantMDRExpTempIds = new List<long>();
                        if (saveMerchantReq.MerchantMDRExpTemplate.Any())
                        {
                            merchantMDRExpTempIds.AddRange(saveMerchantReq.MerchantMDRExpTemplate.Select(d => d.Id));
                        }
                        // These are the stored templates not yet picked by Id. They are the
                        // candidates for the pair match below.
                        var lastMerchantMDRExpTemplate = merchantMDRExpTempDbList.Where(s => !merchantMDRExpTempIds.Contains(s.Id));
                        if (lastMerchantMDRExpTemplate != null && lastMerchantMDRExpTemplate.Any())
                        {
                            if (request.MerchantMDRExpTemplate != null && request.MerchantMDRExpTemplate.Any())
                            {
                                // A leftover stored template is added when some request template
                                // has the same ChanelId and TerminalTypeId. Example: stored Id 3
                                // (channel 1, terminal 2) and Id 4 (channel 1, terminal 3);
                                // request rows Id 3 (1, 2) and Id 0 (1, 3). Pass one adds stored
                                // 3, the leftover is stored 4, and the second request row matches
                                // it, giving stored 3 then stored 4. Two request rows with the
                                // same pair add the same stored row twice.
                                foreach (var item in request.MerchantMDRExpTemplate)
                                {
                                    MerchantMDRExpTemplate mDRExpTemplate = lastMerchantMDRExpTemplate.FirstOrDefault(s => s.ChanelId == item.ChanelId && s.TerminalTypeId == item.TerminalTypeId);
                                    if (mDRExpTemplate != null)
                                    {
                                        saveMerchantReq.MerchantMDRExpTemplate.Add(mDRExpTemplate);
                                    }
                                }
                            }
                            else
                            {
                                saveMerchantReq.MerchantMDRExpTemplate.AddRange(lastMerchantMDRExpTemplate);
                            }
                        }

                    }

                    else if (request.Merchant.IsMDRExp == true)
                    {
                        saveMerchantReq.MerchantMDRExpTemplate = merchantMDRExpTempDbList;
                    }
                    else
                    {
                        saveMerchantReq.MerchantMDRExpTemplate = new List<MerchantMDRExpTemplate>();
                    }

                }
                else if (request.MerchantMDRExpTemplate != null && request.MerchantMDRExpTemplate.Any())
                {
                    foreach (var merchantMDRExpTemp in request.MerchantMDRExpTemplate)
                    {
                        saveMerchantReq.MerchantMDRExpTemplate.Add(
                                        new MerchantMDRExpTemplate()
                                        {
                                            ChanelId = merchantMDRExpTemp.ChanelId,
                                            RuleOrder = string.Empty,
                                            TerminalTypeId = merchantMDRExpTemp.TerminalTypeId
                                        });
                    }

                }
                serviceLogs.AppendLine($"--- End GetMerchantMDRExpTemplateByMerchantSettlementId MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");



                // Template name lists are rebuilt from the final template list, in the same order.
                this.MDRExceptionalListChannelTemplateForAudit = new List<string>();
                this.MDRExceptionalListTerminalTypeTemplateForAudit = new List<string>();
                if (saveMerchantReq.MerchantMDRExpTemplate != null)
                {
                    foreach (var item in saveMerchantReq.MerchantMDRExpTemplate)
                    {
                        this.MDRExceptionalListChannelTemplateForAudit.Add(((MDRTypes)item.ChanelId).ToString());
                        this.MDRExceptionalListTerminalTypeTemplateForAudit.Add(((TerminalTypes)item.TerminalTypeId).ToString());
                    }
                }

                // The stored AMSBalance limit is converted using the decimal places of the default
                // currency for the request's BankId, with 0 passed when BankId is missing. A
                // ParamValue that is not an integer makes Convert.ToInt32 throw FormatException. A
                // missing or blank parameter passes null to GetDecimalFraction.
                if (saveMerchantReq.Merchant != null)
                {
                    serviceLogs.AppendLine($"--- Start GetMerchantAMSBalance MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");                    
                    AMSBalance balance = AMSBalanceDBHelper.GetMerchantAMSBalance(saveMerchantReq.Merchant.MerchantRefId);
                    if (balance != null)
                    {
                        int? decimalPoint = null;
                        ConfParameter param = SysConfigurationManager.GetDefaultCurrency(request.Merchant.BankId.GetValueOrDefault());
                        if (param != null && !string.IsNullOrWhiteSpace(param.ParamValue))
                        {
                            decimalPoint = Convert.ToInt32(param.ParamValue);                            
                        }

                        int decimalFraction = CurrencyManagement.GetDecimalFraction(decimalPoint); 
                        saveMerchantReq.MaxBalanceLimit = AmountConverter.ConvertFromPiaster((decimal?)balance.MaxBalanceLimit.GetValueOrDefault(), decimalFraction);
                    }

                    serviceLogs.AppendLine($"--- End GetMerchantAMSBalance MerchantId: {request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");
                }

                // A merchant without an AMSBalance row, or one whose conversion yields null, still
                // shows a zero limit.
                if (!saveMerchantReq.MaxBalanceLimit.HasValue)
                {
                    saveMerchantReq.MaxBalanceLimit = decimal.Zero;
                }


                // The document list is rebuilt in request order. A request document whose positive
                // DocumentId matches a stored one contributes the stored row; any other becomes a
                // blank object. Stored documents the request does not list are left out. Example:
                // stored DocumentIds 10 and 11 with request documents 10 and 0 give [stored 10,
                // blank], and 11 is dropped.
                List<MerchantDocuments> merchantDocumentNewList = new List<MerchantDocuments>();
                List<MerchantDocuments> merchantDocDbList = MerchantDocumentsDBHelper.GetAllMerchantDocuments(saveMerchantReq.Merchant.MerchantRefId);
                // A null lookup result is treated as no stored documents, so FirstOrDefault below
                // always has a list to search.
                if (merchantDocDbList == null)
                {
                    merchantDocDbList = new List<MerchantDocuments>();
                }
                MerchantDocuments sameMerchantDocuments = null;
                this.MerchantDocumentsListForAudit = new List<string>();
                if (request.MerchantDocuments != null)
                {
                    foreach (var itemMerchantDocument in request.MerchantDocuments)
                    {
                        // Reset on every pass, so a match found for the previous document is not
                        // reused.
                        sameMerchantDocuments = null;
                        if (itemMerchantDocument.DocumentId > 0)
                        {
                            sameMerchantDocuments = merchantDocDbList.FirstOrDefault(s => s.DocumentId == itemMerchantDocument.DocumentId);
                        }
                        if (sameMerchantDocuments == null)
                        {
                            sameMerchantDocuments = new MerchantDocuments();
                        }
                        merchantDocumentNewList.Add(sameMerchantDocuments);
                        MerchantDocumentsListForAudit.Add(itemMerchantDocument.FileName);
                    }
                }

                // When the request has no document list, the snapshot's list is empty, not null.
                saveMerchantReq.MerchantDocuments = merchantDocumentNewList;

            }

            // This runs for new and existing merchants alike. When the request names an
            // aggregator, the wallet account is removed from the snapshot, whatever was loaded or
            // created above.
            if (request.Merchant.AggregatorId.HasValue)
            {
                saveMerchantReq.MerchantWalletAccount = null;
            }


            // Boxing through object lets the concrete SaveMerchantReq be assigned to the generic
            // T. At run time the cast succeeds only when T is SaveMerchantReq itself.
            this.CurrentDataForAudit = (T)(object)saveMerchantReq;

            serviceLogs.AppendLine($"--- End FillCurrentDataForAudit  MerchantId:{request.Merchant.MerchantId} - MerchantRefId: {request.Merchant.MerchantRefId} - Date { DateTime.Now}");

            // Locking runs only after CurrentDataForAudit is set, so an exception earlier in this
            // method leaves the record unlocked. It applies only to existing merchants and needs a
            // profile.
            if (request.Merchant.MerchantRefId > 0 && profile != null)
            {
                // UserType is compared as an exact, case-sensitive string against the Bank enum
                // name. Only callers whose type differs from it lock the record.
                if (profile.UserType != Common.Constants.SystemUserType.Bank.ToString())
                {
                    //Lock
                    var merchantData = MerchantDataDBHelper.GetMerchantDataByMerchantRefId(request.Merchant.MerchantRefId);
                    // A merchant with no MerchantData row is skipped. Otherwise IsLocked is set to
                    // true and saved at once through MerchantDataDBHelper.
                    if(merchantData!=null)
                    {
                        merchantData.IsLocked = true;
                        MerchantDataDBHelper.SaveMerchantData(merchantData);
                    }
                }
            }
                
        }
    }
}
