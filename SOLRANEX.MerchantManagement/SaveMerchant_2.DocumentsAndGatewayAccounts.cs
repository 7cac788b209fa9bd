/*
 * Saves a merchant's documents and its MPGS, MiGS and CyberSource gateway accounts, and also
 * provides a merchant change check and a new terminal id. Each save method does nothing when its
 * request collection is null. Otherwise it writes start and end lines to serviceLogs and maps each
 * request row to an entity with mapper. A row with Id 0 is inserted through CurrentUow and added
 * to the matching collection on merchantObj; any other row is updated. The account methods first
 * load the merchant's stored accounts and remove those whose BankHostId no longer appears in the
 * request. All of them read merchantObj.MerchantRefID, so merchantObj must be loaded before they
 * run.
 */
using AutoMapper;
using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.Security;
using SOLRANEX.TerminalManagement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Save Merchant Service
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="R"></typeparam>
    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R>
        where T : SaveMerchantReq, new()
        where R : SaveMerchantRes, new()
    {
        #region Start Override Functions
        protected override void ExecuteForPipeline(T requestParameter, R responseParameter)
        {

        }
        #endregion End Override Functions

        /// <summary>
        /// Saves every document in the request and ties each one to merchantObj.MerchantRefID,
        /// whatever reference the request rows carry.
        /// </summary>
        private void MerchantDocuments(T requestParameter)
        {

            // A null list leaves stored documents untouched, while an empty list only writes the
            // start and end log lines.
            if (requestParameter.MerchantDocuments != null)
            {
                serviceLogs.AppendLine(string.Format("--- Start SaveMerchantDocs MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                foreach (var merchantDocument in requestParameter.MerchantDocuments)
                {
                    Common.DbPropertyLayer.MerchantDocuments merchantDoc = new Common.DbPropertyLayer.MerchantDocuments();
                    merchantDoc.DocumentId = merchantDocument.DocumentId;
                    merchantDoc.FileName = merchantDocument.FileName;
                    // FilePath may arrive RC4-encrypted or as plain text. Any exception from
                    // DecryptData is logged, and the raw value is then stored, so a plain path is
                    // accepted rather than failing the save.
                    try
                    {
                        merchantDoc.FilePath = RC4DataEncryption.DecryptData(merchantDocument.FilePath);
                    }
                    catch (Exception ex)
                    {
                        serviceLogs.AppendLine(string.Format("--- SaveMerchantDocs FilePath not encrypted, kept as sent DocumentId:{0} - Error: {1} - Date {2}", merchantDocument.DocumentId, ex.Message, DateTime.Now));
                        merchantDoc.FilePath = merchantDocument.FilePath;
                    }

                    merchantDoc.MerchantRefID = merchantObj.MerchantRefID;
                    // Deletion is only a flag copied from the request, so a row marked deleted is
                    // still inserted or updated, not removed.
                    merchantDoc.IsDeleted = merchantDocument.IsDeleted;
                    merchantDoc.CreationDate = DateTime.Now;
                    merchantDoc.LastUpdateDate = DateTime.Now;
                    // The DbPropertyLayer object is mapped to the entity type that CurrentUow
                    // persists. The Id check below reads the mapped entity, not the request row.
                    SOLRANEX.EntityDBHelper.MerchantDocument saveMerchantDocument = this.mapper.Map<SOLRANEX.EntityDBHelper.MerchantDocument>(merchantDoc);
                    // DocumentId 0 marks a new document. Any other value is treated as an existing
                    // row and updated.
                    if (saveMerchantDocument.DocumentId == 0)
                    {
                        this.CurrentUow.MerchantDocument.Insert(saveMerchantDocument);
                        // Only inserted documents are added to merchantObj.MerchantDocuments,
                        // because updated rows are expected to be there already.
                        merchantObj.MerchantDocuments.Add(saveMerchantDocument);
                    }
                    else
                    {
                        this.CurrentUow.MerchantDocument.Update(saveMerchantDocument);
                    }
                }
                serviceLogs.AppendLine(string.Format("--- End SaveMerchantDocs MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
            }
        }

        /// <summary>
        /// Reconciles the request's MPGS accounts with those stored for the merchant and its bank.
        /// Accounts are matched by BankHostId.
        /// </summary>
        private void MerchantMPGSAccount(T requestParameter)
        {
            if (requestParameter.MerchantMPGSAccount != null)
            {
                serviceLogs.AppendLine(string.Format("--- Start Save MerchantMPGSAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                // A null BankId on the request becomes 0 through GetValueOrDefault before the
                // lookup.
                var existMerchantMPGSAccounts = MPGSAccountDBHelper.GetMPGSAccountByMerchantRefId(merchantObj.MerchantRefID, requestParameter.Merchant.BankId.GetValueOrDefault());
                // When stored accounts exist, the request is treated as the full list of bank
                // hosts. When none exist, request rows are saved one by one in the else branch.
                if (existMerchantMPGSAccounts.Any())
                {
                    // Finds the stored host ids that are missing from the request. For example,
                    // stored {1,2,3} and requested {2,3,4} give {1}, so host 1's account is
                    // deleted.
                    var bankIds = existMerchantMPGSAccounts.Select(x => x.BankHostId).Except(requestParameter.MerchantMPGSAccount.Select(s => s.BankHostId)); ;
                    foreach (long item in bankIds)
                    {
                        // Every id in bankIds came from the stored list, so a match is found; when
                        // two stored rows share a host id, only the first is deleted.
                        var existMerchantMPGSAccount = existMerchantMPGSAccounts.FirstOrDefault(x => x.BankHostId == item);
                        this.CurrentUow.MPGSAccount.Delete(existMerchantMPGSAccount.Id);
                    }

                    // Requested ids minus the removed ids. The removed ids never appear in the
                    // request, so this is the distinct requested ids; in the example it is
                    // {2,3,4}. Except also collapses duplicates, so only one row per host id is
                    // handled.
                    bankIds = requestParameter.MerchantMPGSAccount.Select(s => s.BankHostId).Except(bankIds);
                    foreach (long item in bankIds)
                    {
                        // Takes the first request row for the host id, so later rows with the same
                        // BankHostId are ignored.
                        var MPGSAccount = requestParameter.MerchantMPGSAccount.FirstOrDefault(x => x.BankHostId == item);
                        // A stored account (Id > 0) sent back with merchant name, password, URL
                        // and user name all blank is deleted. This is how clearing the fields
                        // removes an account. IsDeleted is not checked on this path.
                        if (MPGSAccount != null && MPGSAccount.Id > 0 && string.IsNullOrWhiteSpace(MPGSAccount.MerchantName) && string.IsNullOrWhiteSpace(MPGSAccount.Password) && string.IsNullOrWhiteSpace(MPGSAccount.URL) && string.IsNullOrWhiteSpace(MPGSAccount.UserName))
                        {
                            this.CurrentUow.MPGSAccount.Delete(MPGSAccount.Id);
                        }
                        else if (MPGSAccount != null)
                        {
                            // The merchant reference is written onto the request row itself before
                            // mapping, so the saved entity points at merchantObj.
                            MPGSAccount.MerchantRefId = merchantObj.MerchantRefID;
                            SOLRANEX.EntityDBHelper.MPGSAccount saveMerchantMPGSAccount = this.mapper.Map<SOLRANEX.EntityDBHelper.MPGSAccount>(MPGSAccount);
                            // Id 0 means the account is new: it is inserted and attached to
                            // merchantObj.MPGSAccounts. Otherwise the stored row is updated.
                            if (saveMerchantMPGSAccount.Id == 0)
                            {
                                this.CurrentUow.MPGSAccount.Insert(saveMerchantMPGSAccount);
                                merchantObj.MPGSAccounts.Add(saveMerchantMPGSAccount);
                            }
                            else
                            {
                                this.CurrentUow.MPGSAccount.Update(saveMerchantMPGSAccount);
                            }
                        }

                    }
                }
                else
                {
                    // With nothing stored, rows flagged IsDeleted are skipped. Every other row is
                    // processed, with no grouping by BankHostId.
                    var MPGSAccounts = requestParameter.MerchantMPGSAccount.Where(x => !x.IsDeleted);
                    foreach (var merchantMPGSAccount in MPGSAccounts)
                    {
                        // Uses the same blank-credentials rule as the reconcile branch: a row with
                        // an Id and four empty fields is deleted instead of saved.
                        if (merchantMPGSAccount.Id > 0 && string.IsNullOrWhiteSpace(merchantMPGSAccount.MerchantName) && string.IsNullOrWhiteSpace(merchantMPGSAccount.Password) && string.IsNullOrWhiteSpace(merchantMPGSAccount.URL) && string.IsNullOrWhiteSpace(merchantMPGSAccount.UserName))
                        {
                            this.CurrentUow.MPGSAccount.Delete(merchantMPGSAccount.Id);
                        }
                        else
                        {
                            merchantMPGSAccount.MerchantRefId = merchantObj.MerchantRefID;
                            SOLRANEX.EntityDBHelper.MPGSAccount saveMerchantMPGSAccount = this.mapper.Map<SOLRANEX.EntityDBHelper.MPGSAccount>(merchantMPGSAccount);
                            if (saveMerchantMPGSAccount.Id == 0)
                            {
                                this.CurrentUow.MPGSAccount.Insert(saveMerchantMPGSAccount);
                                merchantObj.MPGSAccounts.Add(saveMerchantMPGSAccount);
                            }
                            else
                            {
                                this.CurrentUow.MPGSAccount.Update(saveMerchantMPGSAccount);

                            }
                        }
                    }
                }


                serviceLogs.AppendLine(string.Format("--- End Save MerchantMPGSAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
            }
        }

        /// <summary>
        /// Follows the MPGS flow for MiGS accounts: remove stored hosts missing from the request,
        /// then save, update or delete each requested host.
        /// </summary>
        private void MerchantMiGSAccount(T requestParameter)
        {
            if (requestParameter.MerchantMiGSAccount != null)
            {
                serviceLogs.AppendLine(string.Format("--- Start Save MerchantMiGSAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                var existMerchantMiGSAccounts = MiGSAccountDBHelper.GetMiGSAccountByMerchantRefId(merchantObj.MerchantRefID, requestParameter.Merchant.BankId.GetValueOrDefault());
                // Stored MiGS accounts for this merchant and bank switch to host-id
                // reconciliation. Without stored accounts, only rows not flagged IsDeleted are
                // saved.
                if (existMerchantMiGSAccounts.Any())
                {
                    // Stored host ids absent from the request. Each is deleted by the Id of the
                    // first stored account with that host id.
                    var bankIds = existMerchantMiGSAccounts.Select(x => x.BankHostId).Except(requestParameter.MerchantMiGSAccount.Select(s => s.BankHostId)); ;
                    foreach (long item in bankIds)
                    {
                        var existMerchantMiGSAccount = existMerchantMiGSAccounts.FirstOrDefault(x => x.BankHostId == item);
                        this.CurrentUow.MiGSAccount.Delete(existMerchantMiGSAccount.Id);
                    }

                    // Leaves the distinct requested host ids; for each, only the first request row
                    // with that id is used.
                    bankIds = requestParameter.MerchantMiGSAccount.Select(s => s.BankHostId).Except(bankIds);
                    foreach (long item in bankIds)
                    {
                        var miGSAccount = requestParameter.MerchantMiGSAccount.FirstOrDefault(x => x.BankHostId == item);
                        // An existing MiGS account with all five AMA fields (merchant id, user,
                        // password, secret hash key, access code) blank is deleted.
                        if (miGSAccount != null && miGSAccount.Id > 0 && string.IsNullOrWhiteSpace(miGSAccount.AMAMerchantId) && string.IsNullOrWhiteSpace(miGSAccount.AMAUser) && string.IsNullOrWhiteSpace(miGSAccount.AMAPassword) && string.IsNullOrWhiteSpace(miGSAccount.AMASecretHashKey)
                                   && string.IsNullOrWhiteSpace(miGSAccount.AMAAccessCode))
                        {
                            this.CurrentUow.MiGSAccount.Delete(miGSAccount.Id);
                        }
                        else if (miGSAccount != null)
                        {
                            // The request row is stamped with merchantObj's reference before
                            // mapping, so inserts and updates belong to the merchant being saved.
                            miGSAccount.MerchantRefId = merchantObj.MerchantRefID;
                            SOLRANEX.EntityDBHelper.MiGSAccount saveMerchantMiGSAccount = this.mapper.Map<SOLRANEX.EntityDBHelper.MiGSAccount>(miGSAccount);
                            if (saveMerchantMiGSAccount.Id == 0)
                            {
                                this.CurrentUow.MiGSAccount.Insert(saveMerchantMiGSAccount);
                                merchantObj.MiGSAccounts.Add(saveMerchantMiGSAccount);
                            }
                            else
                            {
                                this.CurrentUow.MiGSAccount.Update(saveMerchantMiGSAccount);
                            }
                        }

                    }
                }
                else
                {
                    var MiGSAccounts = requestParameter.MerchantMiGSAccount.Where(x => !x.IsDeleted);
                    foreach (var merchantMiGSAccount in MiGSAccounts)
                    {
                        // Same five-field blank test as above. A row with Id 0 never meets it, so
                        // new rows are always inserted.
                        if (merchantMiGSAccount.Id > 0 && string.IsNullOrWhiteSpace(merchantMiGSAccount.AMAMerchantId) && string.IsNullOrWhiteSpace(merchantMiGSAccount.AMAUser) && string.IsNullOrWhiteSpace(merchantMiGSAccount.AMAPassword) && string.IsNullOrWhiteSpace(merchantMiGSAccount.AMASecretHashKey)
                                   && string.IsNullOrWhiteSpace(merchantMiGSAccount.AMAAccessCode))
                        {
                            this.CurrentUow.MiGSAccount.Delete(merchantMiGSAccount.Id);
                        }
                        else
                        {
                            merchantMiGSAccount.MerchantRefId = merchantObj.MerchantRefID;
                            SOLRANEX.EntityDBHelper.MiGSAccount saveMerchantMiGSAccount = this.mapper.Map<SOLRANEX.EntityDBHelper.MiGSAccount>(merchantMiGSAccount);
                            if (saveMerchantMiGSAccount.Id == 0)
                            {
                                this.CurrentUow.MiGSAccount.Insert(saveMerchantMiGSAccount);
                                merchantObj.MiGSAccounts.Add(saveMerchantMiGSAccount);
                            }
                            else
                            {
                                this.CurrentUow.MiGSAccount.Update(saveMerchantMiGSAccount);

                            }
                        }
                    }
                }
                serviceLogs.AppendLine(string.Format("--- End Save MerchantMiGSAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
            }
        }

        /// <summary>
        /// Follows the MPGS flow for CyberSource accounts, with the credential test based on secret
        /// key, key id, merchant id, API key and API key identifier.
        /// </summary>
        private void MerchantCyberSourceAccount(T requestParameter)
        {
            if (requestParameter.MerchantCyberSourceAccount != null)
            {
                serviceLogs.AppendLine(string.Format("--- Start Save MerchantCyberSourceAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                // The stored accounts come from CyberSourceAccountDBHelper, filtered by
                // merchantObj.MerchantRefID and the request's bank id, or 0 when that is null.
                var existMerchantCSAccounts = CyberSourceAccountDBHelper.GetCyberSourceAccountByMerchantRefId(merchantObj.MerchantRefID, requestParameter.Merchant.BankId.GetValueOrDefault());
                if (existMerchantCSAccounts.Any())
                {
                    // Example: stored hosts {5,6} and requested {6} give {5}, so host 5's stored
                    // account is deleted.
                    var bankIds = existMerchantCSAccounts.Select(x => x.BankHostId).Except(requestParameter.MerchantCyberSourceAccount.Select(s => s.BankHostId)); ;
                    foreach (long item in bankIds)
                    {
                        var existCyberAccount = existMerchantCSAccounts.FirstOrDefault(x => x.BankHostId == item);
                        this.CurrentUow.CyberSourceAccount.Delete(existCyberAccount.Id);
                    }

                    // Requested host ids without duplicates, because the ids removed above never
                    // appear in the request.
                    bankIds = requestParameter.MerchantCyberSourceAccount.Select(s => s.BankHostId).Except(bankIds);
                    foreach (long item in bankIds)
                    {
                        var cyberAccount = requestParameter.MerchantCyberSourceAccount.FirstOrDefault(x => x.BankHostId == item);
                        // An existing CyberSource account with all five key fields blank is
                        // deleted rather than saved.
                        if (cyberAccount != null && cyberAccount.Id > 0 && string.IsNullOrWhiteSpace(cyberAccount.SecretKey)
                            && string.IsNullOrWhiteSpace(cyberAccount.KeyId)
                            && string.IsNullOrWhiteSpace(cyberAccount.MerchantId)
                            && string.IsNullOrWhiteSpace(cyberAccount.APIKey)
                            && string.IsNullOrWhiteSpace(cyberAccount.APIKeyIdentifier))
                        {
                            this.CurrentUow.CyberSourceAccount.Delete(cyberAccount.Id);
                        }
                        else if (cyberAccount != null)
                        {
                            cyberAccount.MerchantRefId = merchantObj.MerchantRefID;
                            SOLRANEX.EntityDBHelper.CyberSourceAccount saveMerchantMCyberSourceAccount = this.mapper.Map<SOLRANEX.EntityDBHelper.CyberSourceAccount>(cyberAccount);
                            if (saveMerchantMCyberSourceAccount.Id == 0)
                            {
                                this.CurrentUow.CyberSourceAccount.Insert(saveMerchantMCyberSourceAccount);
                                // New CyberSource accounts are added to
                                // merchantObj.CyberSourceAccounts along with the insert.
                                merchantObj.CyberSourceAccounts.Add(saveMerchantMCyberSourceAccount);
                            }
                            else
                            {
                                this.CurrentUow.CyberSourceAccount.Update(saveMerchantMCyberSourceAccount);
                            }
                        }

                    }
                }
                else
                {
                    // With no stored accounts, rows flagged IsDeleted are dropped before saving.
                    var CyberSourceAccounts = requestParameter.MerchantCyberSourceAccount.Where(x => !x.IsDeleted);
                    foreach (var merchantCyberSourceAccount in CyberSourceAccounts)
                    {
                        if (merchantCyberSourceAccount.Id > 0 && string.IsNullOrWhiteSpace(merchantCyberSourceAccount.SecretKey)
                            && string.IsNullOrWhiteSpace(merchantCyberSourceAccount.KeyId)
                            && string.IsNullOrWhiteSpace(merchantCyberSourceAccount.MerchantId)
                            && string.IsNullOrWhiteSpace(merchantCyberSourceAccount.APIKey)
                            && string.IsNullOrWhiteSpace(merchantCyberSourceAccount.APIKeyIdentifier))
                        {
                            this.CurrentUow.CyberSourceAccount.Delete(merchantCyberSourceAccount.Id);
                        }
                        else
                        {
                            merchantCyberSourceAccount.MerchantRefId = merchantObj.MerchantRefID;
                            SOLRANEX.EntityDBHelper.CyberSourceAccount saveMerchantCSAccount = this.mapper.Map<SOLRANEX.EntityDBHelper.CyberSourceAccount>(merchantCyberSourceAccount);
                            if (saveMerchantCSAccount.Id == 0)
                            {
                                this.CurrentUow.CyberSourceAccount.Insert(saveMerchantCSAccount);
                                merchantObj.CyberSourceAccounts.Add(saveMerchantCSAccount);
                            }
                            else
                            {
                                this.CurrentUow.CyberSourceAccount.Update(saveMerchantCSAccount);

                            }
                        }
                    }
                }
                serviceLogs.AppendLine(string.Format("--- End Save MerchantCyberSourceAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
            }
        }

        /// <summary>
        /// Returns true as soon as one compared field differs between the request's merchant and
        /// existingMerchant: name, category code, state, Address1, Lang or Lat. Any other field
        /// difference is not reported.
        /// </summary>
        private bool IsDifferentMerchantObject(T requestParameter, Common.DbPropertyLayer.Merchant existingMerchant, Common.DbPropertyLayer.WalletAccount existingWalletAccount)
        {
            Common.DbPropertyLayer.Merchant mchant = requestParameter.Merchant;
            Common.DbPropertyLayer.WalletAccount walletAccount = requestParameter.MerchantWalletAccount;


            bool isDifferent = false;
            // The else-if chain stops at the first difference, so later fields are not checked
            // once one differs.
            if (mchant.MerchantName != existingMerchant.MerchantName)
            {
                isDifferent = true;
            }
            else if (mchant.CategoryCodeId != existingMerchant.CategoryCodeId)
            {
                isDifferent = true;
            }
            else if (mchant.StateId != existingMerchant.StateId)
            {
                isDifferent = true;
            }
            else if (mchant.Address1 != existingMerchant.Address1)
            {
                isDifferent = true;
            }
            else if ((mchant.Lang != existingMerchant.Lang) && (Convert.ToString(mchant.Lang) != Convert.ToString(existingMerchant.Lang)))
            {
                isDifferent = true;
            }
            else if ((mchant.Lat != existingMerchant.Lat) && (Convert.ToString(mchant.Lat) != Convert.ToString(existingMerchant.Lat)))
            {
                isDifferent = true;
            }

            return isDifferent;
        }

        /// <summary>
        /// Gets the next terminal id from the NewTerminalId operation, and falls back to the
        /// highest stored terminal id plus one.
        /// </summary>
        private decimal GetNewTerminalId()
        {
            decimal terID = 0;

            SOLRANEX.TerminalManagement.NewTerminalId objHandle = new SOLRANEX.TerminalManagement.NewTerminalId();
            objHandle.AllowAnonymous = true;
            NewTerminalIdRes objTerminalRes = objHandle.ExecuteOperation(new NewTerminalIdReq());

            // The operation's Maxvalue is used only when it reports Success and the value is
            // positive. A failure or a value of 0 or less leaves terID at 0.
            if (objTerminalRes.Success == Framework.Definitions.SuccessEnum.Success && objTerminalRes.Maxvalue > 0)
            {
                terID = objTerminalRes.Maxvalue;
            }

            // Fallback example: if the operation fails and GetMaxTerminalId returns 1000, the new
            // id is 1001.
            if (terID == 0)
            {
                terID = TerminalDBHelper.GetMaxTerminalId() + 1;
            }

            return terID;

        }
    }
}
