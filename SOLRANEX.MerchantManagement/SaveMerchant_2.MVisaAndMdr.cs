/*
 * Prepares the mVisa, merchant-data and exceptional-MDR parts of a merchant save, mostly by adding
 * mapped entities to shared instance state (terminalObj, merchantObj, digitalQRTerminal,
 * CurrentUow) and writing timing lines to serviceLogs. CreatemVisaAccount has two paths. When the
 * request enables mVisa, it fetches the digital QR terminal, reserves an mVisa account through the
 * MVisaBinMerchant operation, links the account to that terminal, queues the terminal, and loads
 * the account into the response. When an existing mVisa merchant is switched off, it clears the
 * account id, detaches the digital QR terminal and deletes its related terminals. MerchantData
 * builds or refreshes the merchant's MerchantData row and sub-accounts, and MerchantMDRExceptional
 * inserts per-terminal-type MDR templates with their exceptional rows, reading
 * merchantObj.SettlementId.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Transactions;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.MerchantMessages;
using AutoMapper;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.MerchantManagement
{
    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R>
        where T : SaveMerchantReq, new()
        where R : SaveMerchantRes, new()
    {
        /// <summary>
        /// Create mVisaAccount
        /// </summary>
        private long? CreatemVisaAccount(T requestParameter, R responseParameter, Common.DbPropertyLayer.Merchant existingMerchant)
        {
            // Stays null unless mVisa is being switched off for an existing merchant; only in that
            // case does the caller get back the previous account id.
            long? mvisaId = null;
            if (requestParameter.Merchant.IsmVisa)
            {
                this.serviceLogs.AppendLine("--- Start GetDigitalQR at mVisa MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                // The terminal is kept in the shared digitalQRTerminal field because later lines
                // set its account, default and suspend flags before a mapped copy is queued.
                this.digitalQRTerminal = GetDigitalQR(requestParameter, null, true);
                this.serviceLogs.AppendLine("--- End GetDigitalQR at mVisa MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);

                this.serviceLogs.AppendLine("--- Start MVisaBinMerchant MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                var mVisaBinMerchant = new MVisaBinMerchant
                {
                    AllowAnonymous = true
                };

                var objMVisaBin = new MVisaBinMerchantReq
                {
                    BankId = (long)requestParameter.Merchant.BankId,
                    IsSetmVisaBinRange = requestParameter.Merchant.IsSetmVisaBinRange,
                    IsMerchant = true,
                    AggregatorMerchantRefId = requestParameter.Merchant.AggregatorId
                };

               
                // MerchantRefId is only passed when positive, so a merchant that has not been
                // stored yet (0) sends no reference.
                if (requestParameter.Merchant.MerchantRefId > 0)
                {
                    objMVisaBin.MerchantRefId = requestParameter.Merchant.MerchantRefId;
                }

                // A NodeId of 0 means the digital QR terminal is not stored yet, so no terminal
                // node is sent with the request.
                if (this.digitalQRTerminal.NodeId > 0)
                {
                    objMVisaBin.TerminalNodeId = this.digitalQRTerminal.NodeId;
                }
                var tempmVisaData = mVisaBinMerchant.ExecuteOperation(objMVisaBin);
                this.serviceLogs.AppendLine("--- Start MVisaBinMerchant MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                // A missing or non-positive NewId aborts the save with
                // NoAvailableMVisaDataExceedRange before any terminal is queued, so this branch
                // adds nothing to terminalObj in that case.
                if (!tempmVisaData.NewId.HasValue || tempmVisaData.NewId <= 0)
                    throw new SOLRANEXBusinessException(MwServerConstants.NoAvailableMVisaDataExceedRange);

                // The new id goes back onto the request so the account lookup below and later save
                // steps see it, and it is copied onto the terminal.
                requestParameter.Merchant.mVisaAccountId = tempmVisaData.NewId;
                this.digitalQRTerminal.mVisaAccountId = requestParameter.Merchant.mVisaAccountId;
                this.digitalQRTerminal.IsDefaultTerminal = true;
                // Inside this branch IsmVisa is true, so SuspendmVisa is set to false here.
                this.digitalQRTerminal.SuspendmVisa = !requestParameter.Merchant.IsmVisa;

                // Last() below refers to this mapped entity, not to digitalQRTerminal, so the link
                // and audit rows attach only to the queued copy.
                this.terminalObj.Add(this.mapper.Map<SOLRANEX.EntityDBHelper.Terminal>(this.digitalQRTerminal));
                // Only a terminal that is not stored yet (NodeId 0) gets a primary
                // TerminalMerchant link and an active activation audit; a stored terminal keeps
                // its existing links.
                if (this.digitalQRTerminal.NodeId == 0)
                {
                    this.terminalObj.Last().TerminalMerchants.Add(new EntityDBHelper.TerminalMerchant { IsPrimary = true });
                    this.terminalObj.Last().TerminalActivationAudits.Add(new EntityDBHelper.TerminalActivationAudit { AuditDate = DateTime.Now, IsActive = true });
                }

                this.serviceLogs.AppendLine("--- Start GetmVisaAccount MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                // The cast to long cannot fail here because mVisaAccountId was just set from a
                // NewId that was checked to have a positive value.
                responseParameter.MerchantmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount((long)requestParameter.Merchant.mVisaAccountId);
                this.serviceLogs.AppendLine("--- End GetmVisaAccount MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);

                // Only an account that has no MerchantRefId yet is marked non-temporary and
                // stamped with the current time; these changes are made on the response object.
                if (responseParameter.MerchantmVisaAccount != null && !responseParameter.MerchantmVisaAccount.MerchantRefId.HasValue)
                {
                    responseParameter.MerchantmVisaAccount.IsTemp = false;
                    responseParameter.MerchantmVisaAccount.LastUpdateDateTime = DateTime.Now;
                }
            }

            else
            {
                // A new merchant without mVisa takes no action here, and null is returned.
                if (existingMerchant != null)
                {
                    // Only the change from mVisa on to off is handled; a merchant that stays off
                    // is left untouched.
                    if (existingMerchant.IsmVisa && !requestParameter.Merchant.IsmVisa)
                    {
                        // The old id is captured before it is cleared on the request, because it
                        // is the method's return value.
                        mvisaId = requestParameter.Merchant.mVisaAccountId;
                        Common.DbPropertyLayer.Terminal terminalTemp = null;
                        requestParameter.Merchant.mVisaAccountId = null;

                        this.serviceLogs.AppendLine("--- Start GetMerchantDigitalQRTerminal MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                        Common.DbPropertyLayer.Terminal terminal = null;
                        // The merchant's digital QR terminal is looked up by MerchantRefId; if
                        // none is found, the whole detach step is skipped.
                        terminal = TerminalDBHelper.GetMerchantDigitalQRTerminal(requestParameter.Merchant.MerchantRefId);
                        this.serviceLogs.AppendLine("--- End GetMerchantDigitalQRTerminal MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);

                        if (terminal != null)
                        {
                            terminalTemp = terminal;
                        }

                        if (terminalTemp != null)
                        {
                            // The terminal stays the default terminal but loses its mVisa link and
                            // suspend flag, then is queued in terminalObj like the enable path.
                            terminalTemp.IsMVisa = false;
                            terminalTemp.mVisaAccountId = null;
                            terminalTemp.SuspendmVisa = false;
                            terminalTemp.IsDefaultTerminal = true;

                            this.serviceLogs.AppendLine("--- Start SaveTerminal MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                            this.terminalObj.Add(this.mapper.Map<SOLRANEX.EntityDBHelper.Terminal>(terminalTemp));
                            // Unlike the enable path, the audit row carries the terminal's NodeId
                            // because the terminal already exists.
                            this.terminalObj.Last().TerminalActivationAudits.Add(new EntityDBHelper.TerminalActivationAudit { AuditDate = DateTime.Now, IsActive = true, NodeId = terminalTemp.NodeId });
                            this.serviceLogs.AppendLine("--- End SaveTerminal MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                            this.serviceLogs.AppendLine("--- Start TerminalSaveAudit MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                           
                            this.serviceLogs.AppendLine("--- End TerminalSaveAudit MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);

                            this.serviceLogs.AppendLine("--- Start CountDigitalQRRelatedTerminals MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                            // Counts Terminals entities related to the QR terminal's NodeId,
                            // passing 0 and null for the other filters; the delete only runs when
                            // the count is above zero.
                            int relatedTerminalsCount = CountDBHelper.GetEntityCount(Common.Constants.CountEntities.Terminals, 0, 0, terminalTemp.NodeId, null, null, null, null, null).Count;
                            this.serviceLogs.AppendLine("--- End CountDigitalQRRelatedTerminals MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                            if (relatedTerminalsCount > 0)
                            {
                                this.serviceLogs.AppendLine("--- Start DeleteDigitalQRRelativeTerminalsFormVisa MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                                // This delete runs straight through the helper at this point,
                                // while the terminal update above is only queued in terminalObj
                                // for a later save.
                                TerminalDBHelper.DeleteDigitalQRRelativeTerminalsFormVisa(terminalTemp.NodeId);
                                this.serviceLogs.AppendLine("--- End DeleteDigitalQRRelativeTerminalsFormVisa MerchantId:" + requestParameter.Merchant.MerchantId + " - MerchantRefId: " + requestParameter.Merchant.MerchantRefId + " - Date " + DateTime.Now);
                            }
                        }
                    }
                }
            }

            return mvisaId;
        }

        /// <summary>
        /// For a new merchant, builds one MerchantData row plus every sub-account from the request
        /// into merchantObj; for an existing merchant, reloads its MerchantData row and refreshes a
        /// few fields.
        /// </summary>
        private void MerchantData(T requestParameter, Common.DbPropertyLayer.Merchant existingMerchant)
        {
            if (existingMerchant == null)
            {
                // The parent and aggregator ids on the request are resolved to those merchants'
                // MerchantId values; if an id is null or the lookup returns nothing, the result is
                // null.
                decimal? parentMerchantId = requestParameter.Merchant.MerchantParentId != null ?
                    MerchantDBHelper.GetMerchant((long)requestParameter.Merchant.MerchantParentId, false)?.MerchantId : null;
                decimal? aggregatorMerchantId = requestParameter.Merchant.AggregatorId != null
                    ? MerchantDBHelper.GetMerchant((long)requestParameter.Merchant.AggregatorId, false)?.MerchantId
                    : null;

                // Approval fields depend on CreatedUserID: with CreatedUserID 5 and CurrentUserId
                // 9, MakerUserId is 5, ApprovalUserId is 9 and ApprovalDate is now; with
                // CreatedUserID null, MakerUserId, ApprovalUserId and ApprovalDate are all null.
                merchantObj.MerchantDatas.Add(this.mapper.Map<SOLRANEX.EntityDBHelper.MerchantData>(new Common.DbPropertyLayer.MerchantData()
                {
                    BankId = (long)requestParameter.Merchant.BankId,
                    MerchantID = requestParameter.Merchant.MerchantId,
                    MakerUserId = requestParameter.CreatedUserID,
                    ApprovalUserId = requestParameter.CreatedUserID != null ? requestParameter.CurrentUserId : default(int?),
                    MakerDate = requestParameter.MakerDate,
                    ApprovalDate = requestParameter.CreatedUserID != null ? DateTime.Now : default(DateTime?),
                    MerchantEmail = requestParameter.MerchantUserEmail,
                    ParentMerchantId = parentMerchantId,
                    AggregatorMerchantId = aggregatorMerchantId,
                    IsLocked = false
                }));

                // Each sub-account is mapped through the non-generic IMapperBase overload with the
                // source cast to object, and it replaces whatever merchantObj held for that
                // property.
                merchantObj.TransactionLimit =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.TransactionLimit>((object)requestParameter.MerchantTransactionLimit);
                merchantObj.MerchantSettlement =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.MerchantSettlement>((object)requestParameter
                        .MerchantSettlementData);
                // MDRs are set on the MerchantSettlement produced by the mapping just above, so
                // that mapping has to yield an object for this assignment to succeed.
                merchantObj.MerchantSettlement.MerchantMDRs = (ICollection<SOLRANEX.EntityDBHelper.MerchantMDR>)
                    ((IMapperBase)this.mapper).Map<List<SOLRANEX.EntityDBHelper.MerchantMDR>>((object)requestParameter
                        .MerchantMDRListData);
                merchantObj.ApplePayAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.ApplePayAccount>((object)requestParameter
                        .ApplePayAccount);
                merchantObj.BenefitAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.BenefitAccount>((object)requestParameter
                        .BenefitAccount);
                merchantObj.EPGAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.EPGAccount>((object)requestParameter.EPGAccount);
                merchantObj.UPGAccountData =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.UPGAccountData>((object)requestParameter
                        .UPGAccountData);
                merchantObj.MasterVisaAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.MasterVisaAccount>((object)requestParameter
                        .MerchantMasterPassAccount);
                merchantObj.AggregatorAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.AggregatorAccount>((object)requestParameter
                        .MerchantAggregatorAccount);
                merchantObj.TokenizationAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.TokenizationAccount>((object)requestParameter
                        .TokenizationAccount);
                merchantObj.WalletAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.WalletAccount>((object)requestParameter
                        .MerchantWalletAccount);
                merchantObj.TouchPointAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.TouchPointAccount>((object)requestParameter
                        .TouchPointAccount);
                merchantObj.MoMoPayAccount =
                    ((IMapperBase)this.mapper).Map<SOLRANEX.EntityDBHelper.MoMoPayAccount>((object)requestParameter
                        .MomoPayAccount);
            }
            else
            {
                // Update path: if no MerchantData row exists for the MerchantRefId, nothing is
                // added to merchantObj.
                Common.DbPropertyLayer.MerchantData merchantData = MerchantDataDBHelper.GetMerchantDataByMerchantRefId(requestParameter.Merchant.MerchantRefId);

                if (merchantData != null)
                {
                    decimal? parentMerchantId = requestParameter.Merchant.MerchantParentId != null ? MerchantDBHelper.GetMerchant((long)requestParameter.Merchant.MerchantParentId, false)?.MerchantId : null;
                    decimal? aggregatorMerchantId = requestParameter.Merchant.AggregatorId != null ? MerchantDBHelper.GetMerchant((long)requestParameter.Merchant.AggregatorId, false)?.MerchantId : null;
                    // Only the update date, parent, aggregator and lock flag change; every other
                    // field keeps the value loaded from the database.
                    merchantData.UpdatedDate = DateTime.Now;
                    merchantData.ParentMerchantId = parentMerchantId;
                    merchantData.AggregatorMerchantId = aggregatorMerchantId;
                    merchantData.IsLocked = false;
                    merchantObj.MerchantDatas.Add(this.mapper.Map<SOLRANEX.EntityDBHelper.MerchantData>(merchantData));
                }
            }
        }

        /// <summary>
        /// Writes the request's exceptional-MDR templates into the current unit of work and
        /// returns, through terminalTypeIds, the distinct terminal types they cover.
        /// </summary>
        private void MerchantMDRExceptional(T requestParameter, out List<int> terminalTypeIds)
        {
            // For a stored merchant, the settlement's existing exceptional MDRs are deleted first,
            // so the request's set replaces them rather than adding to them.
            if (requestParameter.Merchant.MerchantRefId > 0)
            {
                MerchantMDRExceptionalDBHelper.DeleteMerchantMDRExceptional((long)requestParameter.Merchant.SettlementId);
            }

            // Distinct keeps the first-seen order: templates with terminal types 1, 1 and 2 give
            // [1, 2]. The request's template list must not be null.
            terminalTypeIds = requestParameter.MerchantMDRExpTemplate.Select(item => item.TerminalTypeId).Distinct()
                .ToList();

            foreach (var terminalType in terminalTypeIds)
            {
                // These five ids are reset to 0 for each terminal type, so slots filled for one
                // type never carry over to the next.
                long merchantMDRExpTemplateId = 0, merchantMDRExpTemplateIdInstant = 0, merchantMDRExpTemplateIdTrx = 0, cmsMDRExpTemplateIdInstant = 0, cmsMDRExpTemplateIdTrx = 0;

                EntityDBHelper.MerchantMDRExpTemplate MerchantMDRExpTemplateInstant =
                    new EntityDBHelper.MerchantMDRExpTemplate();
                foreach (var item in requestParameter.MerchantMDRExpTemplate
                    .Where(i => i.TerminalTypeId == terminalType))
                {
                    // Templates take the settlement id from merchantObj, or 0 when it has none, so
                    // merchantObj must be populated before this method runs.
                    item.MerchantSettlementId = merchantObj.SettlementId.GetValueOrDefault();
                    MerchantMDRExpTemplateInstant = (EntityDBHelper.MerchantMDRExpTemplate)this.mapper.Map<EntityDBHelper.MerchantMDRExpTemplate>((object)item);
                    // The unit of work receives each template, one per request item, as soon as it
                    // is mapped.
                    this.CurrentUow.MerchantMDRExpTemplate.Insert(MerchantMDRExpTemplateInstant);

                    // Copies merchantMDRExpTemplateId into a slot per channel: Instant to
                    // cmsMDRExpTemplateIdTrx, QR to merchantMDRExpTemplateIdTrx, WIPG to
                    // cmsMDRExpTemplateIdInstant, POS to merchantMDRExpTemplateIdInstant; any
                    // other channel leaves all slots unchanged.
                    switch (item.ChanelId)
                    {
                        case (int)MWEnums.TransTypeEnum.Instant:
                            cmsMDRExpTemplateIdTrx = merchantMDRExpTemplateId;
                            break;
                        case (int)MWEnums.TransTypeEnum.QR:
                            merchantMDRExpTemplateIdTrx = merchantMDRExpTemplateId;
                            break;
                        case (int)MWEnums.TransTypeEnum.WIPG:
                            cmsMDRExpTemplateIdInstant = merchantMDRExpTemplateId;
                            break;
                        case (int)MWEnums.TransTypeEnum.POS:
                            merchantMDRExpTemplateIdInstant = merchantMDRExpTemplateId;
                            break;
                    }

                    // An exception matches when it has the same terminal type and either channel 0
                    // or the template's channel; for example, a channel-0 exception on type 2 is
                    // processed once for every type-2 template.
                    if (requestParameter.MerchantMDRExceptional != null && requestParameter.MerchantMDRExceptional.Any())
                    {
                        foreach (var mdrException in requestParameter.MerchantMDRExceptional
                            .Where(i => i.TerminalTypeId == terminalType && (i.ChanelId == 0 || i.ChanelId == item.ChanelId)))
                        {
                            // Picks the slot that matches the exception's own channel; channel 0
                            // or any channel not listed gets 0.
                            mdrException.MerchantMDRExpTemplateId = mdrException.ChanelId == (int)MWEnums.TransTypeEnum.QR ?
                                merchantMDRExpTemplateIdTrx
                            : mdrException.ChanelId == (int)MWEnums.TransTypeEnum.POS ?
                                merchantMDRExpTemplateIdInstant
                            : mdrException.ChanelId == (int)MWEnums.TransTypeEnum.Instant ?
                                 cmsMDRExpTemplateIdTrx
                            : mdrException.ChanelId == (int)MWEnums.TransTypeEnum.WIPG ?
                                  cmsMDRExpTemplateIdInstant
                            : 0;

                            // Id comes from the request and is kept, TerminalTypeId comes from the
                            // loop, the template link uses the current template entity's Id, and a
                            // default Guid.Empty MDRGuid is replaced with a new Guid.
                            var exceptionalMDR = new Common.DbPropertyLayer.MerchantMDRExceptional()
                            {
                                AmountFrom = mdrException.AmountFrom,
                                AmountTo = mdrException.AmountTo,
                                BinFrom = mdrException.BinFrom,
                                BinTo = mdrException.BinTo,
                                CreateDate = DateTime.Now,
                                DateFrom = mdrException.DateFrom,
                                DateTo = mdrException.DateTo,
                                IsDeleted = mdrException.IsDeleted,
                                MaxMDRLimits = mdrException.MaxMDRLimits,
                                MDRFlat = mdrException.MDRFlat,
                                MDRValue = mdrException.MDRValue,
                                MerchantCatCodeId = mdrException.MerchantCatCodeId,
                                MerchantId = mdrException.MerchantId,
                                MerchantMDRExpTemplateId = MerchantMDRExpTemplateInstant.Id,
                                MinMDRLimits = mdrException.MinMDRLimits,
                                Id = mdrException.Id,
                                TahweelScheme = mdrException.TahweelScheme,
                                TerminalTypeId = terminalType,
                                MDRGuid = mdrException.MDRGuid == default(Guid) ? Guid.NewGuid() : mdrException.MDRGuid,
                                InstallmentMonths = mdrException.InstallmentMonths,
                            };
                            var merchantMDRExceptionObj = this.mapper.Map<SOLRANEX.EntityDBHelper.MerchantMDRExceptional>(exceptionalMDR);

                            // The exceptional row is attached as a child of the template entity
                            // instead of being inserted on its own.
                            MerchantMDRExpTemplateInstant.MerchantMDRExceptionals.Add(merchantMDRExceptionObj);
                        }

                        // Insert is called again on the same template once its exceptional
                        // children are attached, which only happens when the request contains
                        // exceptions.
                        this.CurrentUow.MerchantMDRExpTemplate.Insert(MerchantMDRExpTemplateInstant);
                    }
                }
            }
        }
    }
}
