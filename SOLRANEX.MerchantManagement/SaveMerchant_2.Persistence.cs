/*
 * Validates and persists a merchant save: it checks that a UPG merchant id and the single-holder
 * MoMoPay roles are not already taken by another record, registers Apple Pay when needed, handles
 * deletion, moves references when the merchant id changes, clears account links the request omits,
 * and inserts or updates the merchant, its accounts and its terminals on the current unit of work.
 * The instance helpers share merchantObj, terminalObj, CurrentUow, mapper and the serviceLogs
 * builder, so these must be populated before they are called. The terminal helpers read
 * merchantObj's ref id and wallet account, so they only work after the merchant and its accounts
 * have been placed on merchantObj. The validation helpers stop the save by throwing
 * SOLRANEXBusinessException, while the balance-limit update logs its errors and lets the save
 * continue.
 */
using AutoMapper;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.Framework.core;
using Common.Message.MerchantMessages;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Exceptions;


namespace SOLRANEX.MerchantManagement
{
    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R>
        where T : SaveMerchantReq, new()
        where R : SaveMerchantRes, new()
    {
        /// <summary>
        /// Static, so it uses no instance state and only the request. SVA merchants send the
        /// request's MaxBalanceLimit to AMS, with a null limit sent as 0 through GetValueOrDefault.
        /// Every other merchant sends 0. For example, IsSVAAccount true with MaxBalanceLimit null
        /// also sends 0.
        /// </summary>
        public static void HandlingMerchantBalanceLimit(T requestParameter)
        {
            // Built outside the try, so an exception while creating the service reaches the caller
            // instead of being logged.
            var AMSService = new AMSService();
            try
            {
                if (requestParameter.Merchant.IsSVAAccount)
                {
                    //request to update the max balance limit
                    AMSService.UpdateMaxBalanceLimit(requestParameter.Merchant.MerchantRefId, requestParameter.Merchant.BankId, requestParameter.MaxBalanceLimit.GetValueOrDefault());
                }
                else
                {
                    // Non-SVA merchants get their limit reset to 0, whatever MaxBalanceLimit the
                    // request carries.
                    AMSService.UpdateMaxBalanceLimit(requestParameter.Merchant.MerchantRefId, requestParameter.Merchant.BankId, 0);

                }
            }
            catch (Exception e)
            {
                // Any failure of the AMS call is logged and swallowed, so the merchant save goes
                // on even when the limit was not updated.
                LogManager.LogException(e);
            }
        }
        /// <summary>
        /// Does nothing when the response has no mVisa account. Otherwise, for each mVisa terminal
        /// in terminalObj, the same account object is stamped with the merchant's ref id and that
        /// terminal's NodeId and then saved. TerminalNodeId is overwritten on every pass, and
        /// nothing happens when there are no mVisa terminals.
        /// </summary>
        private void UpdateTerminalsMVisaAcc(R responseParameter)
        {
            if (responseParameter.MerchantmVisaAccount != null)
            {
                foreach (var terminalRec in terminalObj.Where(s => s.TerminalTypeId == (int)MerchantTerminalTypes.Mvisa))
                {
                    // The ref id is taken from merchantObj, so merchantObj must already hold the
                    // merchant's ref id when this runs.
                    responseParameter.MerchantmVisaAccount.MerchantRefId = merchantObj.MerchantRefID;
                    //it link mVisaAccount with terminal
                    responseParameter.MerchantmVisaAccount.TerminalNodeId = terminalRec.NodeId;
                    mVisaAccountDBHelper.SavemVisaAccount(responseParameter.MerchantmVisaAccount);
                }


            }

        }


        /// <summary>
        /// When createVposUser is set, every Vpos terminal overwrites VposTerminalNodeId in turn,
        /// so the response ends up with the NodeId of the last Vpos terminal in terminalObj. When
        /// there are none, the field is left unchanged.
        /// </summary>
        private void UpdateVposTerminal(R responseParameter, bool createVposUser)
        {
            if (createVposUser)
            {
                foreach (var terminalRec in terminalObj.Where(s => s.TerminalTypeId == (int)MerchantTerminalTypes.Vpos))
                {
                    responseParameter.VposTerminalNodeId = terminalRec.NodeId;
                }
            }
        }

        /// <summary>
        /// Ties every terminal in terminalObj to the merchant and queues it on the unit of work. An
        /// empty terminal list skips all of this.
        /// </summary>
        private void UpdateTerminalsWithWalletAccId(T requestParameter)
        {
            if (terminalObj.Any())

            {
                foreach (EntityDBHelper.Terminal terminalSolranex in terminalObj)

                {
                    // Each merchant link of the terminal receives the merchant's ref id, so the
                    // link and the merchant agree before the terminal is saved.
                    terminalSolranex.TerminalMerchants.ToList().ForEach(s => { s.MerchantRefID = merchantObj.MerchantRefID; });
                    // Only mVisa terminals get the wallet account, and only when the request
                    // carries a wallet account.
                    if (requestParameter.MerchantWalletAccount != null && terminalSolranex.TerminalTypeId == (int)MerchantTerminalTypes.Mvisa)
                    {
                        // Reads merchantObj.WalletAccount.Id, so merchantObj.WalletAccount must be
                        // set whenever the request has a wallet account and an mVisa terminal
                        // exists.
                        terminalSolranex.WalletAccountId = merchantObj.WalletAccount.Id;
                    }
                    // A NodeId of 0 marks a terminal that is not stored yet, so it is inserted;
                    // any other value updates the existing row.
                    if (terminalSolranex.NodeId == 0)
                    {
                        CurrentUow.Terminal.Insert(terminalSolranex);
                    }
                    else
                    {
                        CurrentUow.Terminal.Update(terminalSolranex);
                    }
                }


            }
        }

        /// <summary>
        /// Only the request's Merchant changes here. The account rows themselves are not deleted,
        /// just unlinked from the merchant. For example, a request without BenefitAccount sets
        /// Merchant.BenefitAccountId to null, while a request that carries TokenizationAccount
        /// keeps its TokenizationAccountId.
        /// </summary>
        private void UpdateMerchantAccounts(T requestParameter)
        {
            //link accounts of updated merchant will go to null, when request is not of specific account.
            if (requestParameter.MerchantTransactionLimit == null)
            {
                requestParameter.Merchant.TransactionLimitId = null;
            }
            if (requestParameter.MerchantSettlementData == null)
            {
                requestParameter.Merchant.SettlementId = null;
            }
            if (requestParameter.ApplePayAccount == null)
            {
                requestParameter.Merchant.ApplePayAccountId = null;
            }
            if (requestParameter.BenefitAccount == null)
            {
                requestParameter.Merchant.BenefitAccountId = null;
            }
            if (requestParameter.EPGAccount == null)
            {
                requestParameter.Merchant.EPGAccountId = null;
            }
            if (requestParameter.UPGAccountData == null)
            {
                requestParameter.Merchant.UPGAccountId = null;
            }
            if (requestParameter.MerchantMasterPassAccount == null)
            {
                requestParameter.Merchant.MasterPathAccountId = null;
            }
            if (requestParameter.MerchantAggregatorAccount == null)
            {
                requestParameter.Merchant.AggregatorAccountId = null;
            }
            if (requestParameter.TokenizationAccount == null)
            {
                requestParameter.Merchant.TokenizationAccountId = null;
            }
            if (requestParameter.MerchantWalletAccount == null)
            {
                requestParameter.Merchant.WalletAccountId = null;
            }
            if (requestParameter.MerchantmVisaAccount == null)
            {
                requestParameter.Merchant.mVisaAccountId = null;
            }
            if (requestParameter.TouchPointAccount == null)
            {
                requestParameter.Merchant.TouchPointAccountId = null;
            }
            if (requestParameter.MomoPayAccount == null)
            {
                requestParameter.Merchant.MomoPayAccountId = null;
            }
        }

        /// <summary>
        /// For a new merchant (existingMerchant is null), only merchantObj is inserted, and its
        /// related data goes with it. For an existing merchant, the merchant data, transaction
        /// limit, settlement and MDR rows are written first, then each optional account, and the
        /// merchant itself last.
        /// </summary>
        private void HandlingSaveMerchant(T requestParameter, Common.DbPropertyLayer.Merchant existingMerchant)
        {
            if (existingMerchant == null)
            {
                CurrentUow.Merchant.Insert(merchantObj);
            }
            else
            {
                // Merchant data is taken from merchantObj, while the limit, settlement, MDR and
                // account sections below are mapped from the request.
                CurrentUow.MerchantData.UpdateRange(merchantObj.MerchantDatas);

                CurrentUow.TransactionLimit.Update(mapper.Map<EntityDBHelper.TransactionLimit>(requestParameter.MerchantTransactionLimit));

                CurrentUow.MerchantSettlement.Update(mapper.Map<EntityDBHelper.MerchantSettlement>(requestParameter.MerchantSettlementData));

                // The MDR list is split on Id: rows with Id 0 are new and inserted, and the rest
                // are updated. For example, Ids [0, 5, 0] give two inserts and one update of row
                // 5.
                CurrentUow.MerchantMDR.InsertRange(mapper.Map<List<EntityDBHelper.MerchantMDR>>(requestParameter.MerchantMDRListData.Where(s => s.Id == 0)));
                CurrentUow.MerchantMDR.UpdateRange(mapper.Map<List<EntityDBHelper.MerchantMDR>>(requestParameter.MerchantMDRListData.Where(s => s.Id != 0)));

                // Each account block below follows one rule: a supplied account with Id 0 is
                // inserted and attached to merchantObj, and anything else goes to Update with the
                // mapped value.
                var ApplePay = mapper.Map<EntityDBHelper.ApplePayAccount>(requestParameter.ApplePayAccount);
                if (requestParameter.ApplePayAccount != null && requestParameter.ApplePayAccount.Id == 0)
                {
                    CurrentUow.ApplePayAccount.Insert(ApplePay);
                    // Attaching the newly inserted account to merchantObj means the merchant
                    // update at the end refers to the new row.
                    merchantObj.ApplePayAccount = ApplePay;
                }

                else
                {
                    CurrentUow.ApplePayAccount.Update(ApplePay);
                }
                var benefit = mapper.Map<EntityDBHelper.BenefitAccount>(requestParameter.BenefitAccount);
                if (requestParameter.BenefitAccount != null && requestParameter.BenefitAccount.Id == 0)
                {
                    CurrentUow.BenefitAccount.Insert(benefit);
                    merchantObj.BenefitAccount = benefit;
                }
                else
                {
                    CurrentUow.BenefitAccount.Update(benefit);
                }
                var EpgPay = mapper.Map<EntityDBHelper.EPGAccount>(requestParameter.EPGAccount);
                if (requestParameter.EPGAccount != null && requestParameter.EPGAccount.Id == 0)
                {
                    CurrentUow.EPGAccount.Insert(EpgPay);
                    merchantObj.EPGAccount = EpgPay;
                }


                else
                {
                    CurrentUow.EPGAccount.Update(EpgPay);
                }

                var UpgPay = mapper.Map<EntityDBHelper.UPGAccountData>(requestParameter.UPGAccountData);
                if (requestParameter.UPGAccountData != null && requestParameter.UPGAccountData.Id == 0)
                {
                    CurrentUow.UPGAccountData.Insert(UpgPay);
                    merchantObj.UPGAccountData = UpgPay;
                }
                else
                {
                    CurrentUow.UPGAccountData.Update(UpgPay);
                }

                var masterPass = mapper.Map<EntityDBHelper.MasterVisaAccount>(requestParameter.MerchantMasterPassAccount);
                if (requestParameter.MerchantMasterPassAccount != null && requestParameter.MerchantMasterPassAccount.Id == 0)

                {
                    CurrentUow.MasterVisaAccount.Insert(masterPass);
                    merchantObj.MasterVisaAccount = masterPass;
                }
                else
                {
                    CurrentUow.MasterVisaAccount.Update(masterPass);
                }

                var AggrPay = mapper.Map<EntityDBHelper.AggregatorAccount>(requestParameter.MerchantAggregatorAccount);
                if (requestParameter.MerchantAggregatorAccount != null && requestParameter.MerchantAggregatorAccount.Id == 0)
                {
                    CurrentUow.AggregatorAccount.Insert(AggrPay);
                    merchantObj.AggregatorAccount = AggrPay;
                }

                else
                {
                    CurrentUow.AggregatorAccount.Update(AggrPay);
                }

                var Tokenization = mapper.Map<EntityDBHelper.TokenizationAccount>(requestParameter.TokenizationAccount);
                if (requestParameter.TokenizationAccount != null && requestParameter.TokenizationAccount.Id == 0)
                {
                    CurrentUow.TokenizationAccount.Insert(Tokenization);
                    merchantObj.TokenizationAccount = Tokenization;
                }

                else
                {
                    CurrentUow.TokenizationAccount.Update(Tokenization);
                }

                var Merchantwallet = mapper.Map<EntityDBHelper.WalletAccount>(requestParameter.MerchantWalletAccount);
                if (requestParameter.MerchantWalletAccount != null && requestParameter.MerchantWalletAccount.Id == 0)
                {
                    CurrentUow.WalletAccount.Insert(Merchantwallet);
                    merchantObj.WalletAccount = Merchantwallet;
                }

                else
                {
                    CurrentUow.WalletAccount.Update(Merchantwallet);
                }

                var TouchPointAccountpay = mapper.Map<EntityDBHelper.TouchPointAccount>(requestParameter.TouchPointAccount);
                if (requestParameter.TouchPointAccount != null && requestParameter.TouchPointAccount.Id == 0)
                {
                    CurrentUow.TouchPointAccount.Insert(TouchPointAccountpay);
                    merchantObj.TouchPointAccount = TouchPointAccountpay;
                }

                else
                {
                    CurrentUow.TouchPointAccount.Update(TouchPointAccountpay);
                }

                var MoMoPayAccountobj = mapper.Map<EntityDBHelper.MoMoPayAccount>(requestParameter.MomoPayAccount);
                if (requestParameter.MomoPayAccount != null && requestParameter.MomoPayAccount.Id == 0)
                {
                    CurrentUow.MoMoPayAccount.Insert(MoMoPayAccountobj);
                    merchantObj.MoMoPayAccount = MoMoPayAccountobj;
                }

                else
                {
                    CurrentUow.MoMoPayAccount.Update(MoMoPayAccountobj);
                }

                // Runs after all the account blocks, so the navigation properties assigned above
                // are part of this update.
                CurrentUow.Merchant.Update(merchantObj);
            }
        }

        /// <summary>
        /// Rejects a UPG merchant id that already belongs to a different merchant. The lookup runs
        /// whenever UPG data is present, but the throw needs a non-zero UPG id and a merchant
        /// flagged IsUPG. For example, a UPG id stored for merchant A and sent for merchant B with
        /// IsUPG set throws UPGAccountDataAlreadyExists, while a UPG id of 0 never conflicts.
        /// </summary>
        private void CheckingUPGMerchantAccount(T requestParameter)
        {
            if (requestParameter.UPGAccountData != null)
            {
                serviceLogs.AppendLine(string.Format("--- Start GetMerchantByUPGMerchantId MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                // The numeric UPG merchant id is passed to the lookup as a string.
                var existingUpgMerchant = UPGAccountDataDBHelper.GetMerchantByUPGMerchantId(requestParameter.UPGAccountData.UPGMerchantId.ToString());

                if (existingUpgMerchant != null && existingUpgMerchant.MerchantId != requestParameter.Merchant.MerchantId &&
                    requestParameter.UPGAccountData.UPGMerchantId != 0 && requestParameter.Merchant.IsUPG)
                    throw new SOLRANEXBusinessException(MwServerConstants.UPGAccountDataAlreadyExists);
                // Not written when the check throws, so a start entry without a matching end entry
                // in serviceLogs marks a rejected UPG id.
                serviceLogs.AppendLine(string.Format("--- End GetMerchantByUPGMerchantId MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
            }
        }

        /// <summary>
        /// Registration runs only when the Apple Pay account has no InternalMerchantIdentifier, and
        /// a null, empty or whitespace value counts as missing. An account that already has an
        /// identifier passes through without a call.
        /// </summary>
        private void SaveApplePay(T requestParameter)
        {
            if (requestParameter.ApplePayAccount != null)
            {
                serviceLogs.AppendLine(string.Format("--- Start SaveApplePayAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                //Registration with Apple pay only when not yet registered
                if (string.IsNullOrWhiteSpace(requestParameter.ApplePayAccount.InternalMerchantIdentifier))
                    RegisterForApplePay(requestParameter);
                serviceLogs.AppendLine(string.Format("--- End SaveApplePayAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
            }
        }

        /// <summary>
        /// The return value tells the caller whether a deletion took place. It returns true after
        /// DeleteMerchant when the request is flagged IsDeleted, and false with nothing done
        /// otherwise.
        /// </summary>
        private bool HandlingDeleteMerchant(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant existingMerchant)
        {
            if (requestParameter.Merchant.IsDeleted)
            {
                serviceLogs.AppendLine(string.Format("--- Start DeleteMerchant MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                DeleteMerchant(requestParameter, responseParameter, existingMerchant);
                serviceLogs.AppendLine(string.Format("--- End DeleteMerchant MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skipped for new merchants and when the id is unchanged. For example, a stored id of M01
        /// and a request id of M02 makes the helper move references from M01 to M02.
        /// </summary>
        private void UpdateMerchantIdReferences(T requestParameter, Common.DbPropertyLayer.Merchant existingMerchant)
        {
            if (existingMerchant != null && requestParameter.Merchant.MerchantId != existingMerchant.MerchantId)
            {
                serviceLogs.AppendLine(string.Format("--- Start UpdateMerchantIdReferences MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                MerchantDBHelper.UpdateMerchantIdReferences(existingMerchant.MerchantId, requestParameter.Merchant.MerchantId);
                serviceLogs.AppendLine(string.Format("--- End UpdateMerchantIdReferences MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
            }
        }

        /// <summary>
        /// Applies only to MoMoPay merchants that send a MoMoPay account. Each of master, delivery,
        /// commission, logistic fees and QR generator may be held by one account per bank, and the
        /// merchant's bank id is read as 0 when it is null.
        /// </summary>
        private void MoMoPayAccount(T requestParameter)
        {
            if (requestParameter.Merchant.IsMoMoPay && requestParameter.MomoPayAccount != null)
            {
                serviceLogs.AppendLine(string.Format("--- Start SaveMOMOPayAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
                // The bank lookup runs only when the account claims master, delivery, commission
                // or logistic fees. An account that only enables the QR generator is not checked.
                if (requestParameter.MomoPayAccount.IsMaster || requestParameter.MomoPayAccount.IsDelivery || requestParameter.MomoPayAccount.IsCommission ||
                   requestParameter.MomoPayAccount.IsLogisticFees)
                {

                    var merchantMomoPayList = MomoPayAccountDbHelper.solranex_GetIsMasterOrIsDeliveryOrIsLogisticFeesMerchantsInBank(requestParameter.Merchant.BankId.GetValueOrDefault());
                    // A null or empty list means no other account holds these roles, so nothing
                    // can conflict.
                    if (merchantMomoPayList != null && merchantMomoPayList.Count > 0)
                    {

                        // A role conflicts when the request claims it, some account in the bank
                        // already holds it, and the first such holder has a different Id. For
                        // example, request Id 7 with IsDelivery against a stored delivery holder
                        // with Id 3 throws, while request Id 3 passes because it is the same
                        // account.
                        if (
                                (requestParameter.MomoPayAccount.IsMaster && merchantMomoPayList.Any(x => x.IsMaster) &&
                                requestParameter.MomoPayAccount.Id != merchantMomoPayList.FirstOrDefault(x => x.IsMaster).Id) ||
                                (requestParameter.MomoPayAccount.IsDelivery && merchantMomoPayList.Any(x => x.IsDelivery) &&
                                requestParameter.MomoPayAccount.Id != merchantMomoPayList.FirstOrDefault(x => x.IsDelivery).Id) ||
                                (requestParameter.MomoPayAccount.IsCommission && merchantMomoPayList.Any(x => x.IsCommission) &&
                                requestParameter.MomoPayAccount.Id != merchantMomoPayList.FirstOrDefault(x => x.IsCommission).Id) ||
                                (requestParameter.MomoPayAccount.IsLogisticFees && merchantMomoPayList.Any(x => x.IsLogisticFees) &&
                                requestParameter.MomoPayAccount.Id != merchantMomoPayList.FirstOrDefault(x => x.IsLogisticFees).Id) ||
                                (requestParameter.MomoPayAccount.EnableMomoQRGenerator && merchantMomoPayList.Any(x => x.EnableMomoQRGenerator) &&
                                requestParameter.MomoPayAccount.Id != merchantMomoPayList.FirstOrDefault(x => x.EnableMomoQRGenerator).Id)
                           )
                        {
                            throw new SOLRANEXBusinessException(MwServerConstants.InValidMomoPayData);

                        }
                    }
                }
                serviceLogs.AppendLine(string.Format("--- End SaveMOMOPayAccount MerchantId:{0} - MerchantRefId: {1} - Date {2}",
                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));
            }
        }
    }

}
