/*
 * Queues a request from an aggregator merchant to register a new merchant under it, without
 * creating the merchant directly. ValidateRequest rejects missing fields first. BeforeExecute
 * loads the calling merchant into requestMerchant, and Execute depends on that field already being
 * set. Execute checks that the caller is an aggregator and has at least one user. It then obtains
 * a new merchant id for the aggregator's bank and fills a merchant-module save request from the
 * incoming fields and fixed defaults. It stores that request, serialized to JSON, as a pending
 * approval pipeline entry and reports whether the save returned a positive result.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Common.Message.YallaBillMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.YallaBill;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.MerchantManagement;
using SOLRANEX.Security;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.YallaBillManagement
{
    /// <summary>
    /// Generic over request and response types, so the operation can be reused with derived message
    /// types. T must be the YallaBill save request and R its response.
    /// </summary>
    public class SaveMerchant<T, R> : YallaBillOperationBase<T, R>
        where T : Common.Message.YallaBillMessages.SaveMerchantReq, new()
        where R : Common.Message.YallaBillMessages.SaveMerchantRes, new()
    {
        /// <summary>
        /// The aggregator merchant making the request, loaded in BeforeExecute from the request's
        /// MerchantId and read throughout Execute.
        /// </summary>
        private Merchant requestMerchant;

        #region Override Properties

        public override bool AllowAnonymous
        {
            get
            {
                //* we use the allow anonymous for all of the yalla bill merchant operation
                return true;
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Checks run in order and the first failure throws, so a caller sees only one missing
        /// field at a time. Strings are rejected when null, empty or whitespace only, and ids are
        /// rejected when zero or negative.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.FullName))
                throw new SOLRANEXSystemException(MwServerConstants.FullName);

            if (string.IsNullOrWhiteSpace(requestParameter.MerchantName))
                throw new SOLRANEXSystemException(MwServerConstants.MerchantName);

            if (requestParameter.CategoryCodeId <= 0)
                throw new SOLRANEXSystemException(MwServerConstants.MerchantCategoryCode);

            if (requestParameter.StateId <= 0)
                throw new SOLRANEXSystemException(MwServerConstants.CityId);

            if (string.IsNullOrWhiteSpace(requestParameter.Address1))
                throw new SOLRANEXSystemException(MwServerConstants.Address);

            if (string.IsNullOrWhiteSpace(requestParameter.ContactPersonPhone))
                throw new SOLRANEXSystemException(MwServerConstants.MobileNumber);

            if (string.IsNullOrWhiteSpace(requestParameter.BankAccName))
                throw new SOLRANEXSystemException(MwServerConstants.BankAccount);

            if (string.IsNullOrWhiteSpace(requestParameter.UserName))
                throw new SOLRANEXSystemException(MwServerConstants.BankAccount);
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // Loads the requesting aggregator, not the merchant being registered. The new merchant
            // gets its own id later from GetNewMerchantId.
            requestMerchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId, false);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {

            // Only aggregator merchants may submit sub-merchant registrations. Any other merchant
            // fails here, before any id is allocated or anything is saved.
            if (requestMerchant.IsAggregator == false)
                throw new SOLRANEXException(MwServerConstants.NotAggregator);

            //1=> to deal this as bank admin to perform the save merchant 
            var users = UserProfileDBHelper.GetMerchantUserProfiles(requestMerchant.MerchantRefId);
            // The aggregator's user list supplies the maker of the approval entry, so a merchant
            // without users cannot queue a request.
            if (users == null || users.Any() == false)
                throw new SOLRANEXException(MwServerConstants.InvalidMerchant);

            //2=> call the delay approval to add the merchant request
            var saveMerchantReq = new Common.Message.MerchantMessages.SaveMerchantReq();
            saveMerchantReq.Merchant = new Merchant();
            saveMerchantReq.MerchantSettlementData = new MerchantSettlement();
            // A separate GetNewMerchantId operation is run inline, with anonymous access allowed,
            // to allocate the merchant id for the aggregator's bank. A null BankId is passed as 0.
            var merchantIdOperation = new GetNewMerchantId();
            merchantIdOperation.AllowAnonymous = true;
            var getNewMerchantIdRes = merchantIdOperation.ExecuteOperation(new GetNewMerchantIdReq()
            {
                BankId = requestMerchant.BankId.GetValueOrDefault()
            });

            saveMerchantReq.Merchant.MerchantId = getNewMerchantIdRes.MerchantId;
            // The new merchant carries the freshly allocated MerchantId, while MerchantRefId is
            // set to 0 in the queued request.
            saveMerchantReq.Merchant.MerchantRefId = 0;
            saveMerchantReq.Merchant.BankId = requestMerchant.BankId.GetValueOrDefault();
            saveMerchantReq.MerchantUserFullName = requestParameter.FullName;
            saveMerchantReq.Merchant.MerchantName = requestParameter.MerchantName;
            saveMerchantReq.Merchant.CategoryCodeId = requestParameter.CategoryCodeId;
            saveMerchantReq.Merchant.StateId = requestParameter.StateId;
            // The country is derived from the cached state list by matching StateId. For example,
            // state 5 takes the CountryId of the cached state whose Id is 5.
            saveMerchantReq.Merchant.CountryId = CacheManager.Instance.StateList.FirstOrDefault(x => x.Id == requestParameter.StateId).CountryId;
            saveMerchantReq.Merchant.Address1 = requestParameter.Address1;
            saveMerchantReq.Merchant.ContactPersonPhone = requestParameter.ContactPersonPhone;
            saveMerchantReq.Merchant.NotifySecretKey = string.Empty;
            saveMerchantReq.MerchantUserName = requestParameter.UserName;
            saveMerchantReq.MerchantSettlementData.SettBankAccName = requestParameter.BankAccName;
            // The settlement account number is set to the RC4-encrypted value of the BankAccName
            // field, while SettBankAccName keeps the plain value.
            saveMerchantReq.MerchantSettlementData.SettBankAccNumber = RC4DataEncryption.EncryptData(requestParameter.BankAccName);
            saveMerchantReq.MerchantSettlementData.SettlementAccountType = (int)SettlementAccountType.IBAN;
            saveMerchantReq.Merchant.TermsAndConditions = string.Empty;
            saveMerchantReq.Merchant.IsTerminalsActive = true;
            saveMerchantReq.Merchant.IsMobileSDK = true;
            saveMerchantReq.Merchant.IsMerchantApp = true;
            saveMerchantReq.Merchant.IsPayLink = true;
            saveMerchantReq.Merchant.IsInvoiceCloud = true;
            saveMerchantReq.MerchantNotificationMethod = (int)MerchantNotificationMethod.Email;
            saveMerchantReq.MerchantUserEmail = requestParameter.Email;
            // Links the new merchant to the requesting aggregator through the aggregator's
            // MerchantRefId.
            saveMerchantReq.Merchant.AggregatorId = requestMerchant.MerchantRefId;
            // An empty MDR template list is sent, so the queued request carries no MDR templates.
            saveMerchantReq.MerchantMDRExpTemplate = new List<MerchantMDRExpTemplate>();
            // SerializedRequest captures saveMerchantReq as it stands at this point, so any field
            // set after this line would not reach the approval entry. MakerId falls back to 0 when
            // the user list has no first element.
            var ApprovalPipeline = new ApprovalPipeline()
            {
                BankId = requestMerchant.BankId.GetValueOrDefault(),
                MakerId = users.FirstOrDefault() != null ? users.FirstOrDefault().UserId : 0,
                SerializedRequest = JsonConvert.SerializeObject(saveMerchantReq),
                Status = (int)ApprovalPipelineStatus.Pending,
                ActionType = (int)ActionType.CreateAggregatorMerchant,
                CreationDate = DateTime.Now,
                OperationType = (int)ActionType.Create,
            };

            // A positive return from the save counts as success. Zero or less yields an InValid
            // response with a message instead of an exception.
            if (ApprovalPipelineDBHelper.SaveApprovalPipeline(ApprovalPipeline) > 0)
            {
                responseParameter.Success = SuccessEnum.Valid;
                responseParameter.Message = "Merchant Register Request Sent Successfully";
            }
            else
            {
                responseParameter.Success = SuccessEnum.InValid;
                responseParameter.Message = "Merchant Register Request not sent.";
            }
        }

        #endregion
    }
}
