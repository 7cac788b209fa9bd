/*
 * Validates a merchant save request in two stages. ValidateRequest checks the request against
 * configured merchant ID ranges, existing merchants and terminals, and the parent or aggregator
 * merchant. BeforeExecute checks stored state: what blocks a delete or an aggregator change, the
 * portal user name, dropping an mVisa account, and the bin-range flag. Both stages report failure
 * only by throwing SOLRANEX business or system exceptions, and they write progress markers to
 * serviceLogs. They share the currentmerchant field: the lookups in ValidateRequest overwrite it
 * in turn, and BeforeExecute reads whatever the last one left. ValidateSubMerchantLimit compares a
 * merchant's transaction limits with those of the merchants that name it as aggregator.
 */
namespace SOLRANEX.MerchantManagement
{
    #region Using Directives

    using Common.Constants;
    using Common.DbPropertyLayer;
    using Common.Exceptions;
    using Common.Message.MerchantMessages;
    using Framework.Core;
    using Framework.Manager;
    using SOLRANEX.DBHelper;
    using System;
    using System.Linq;
    using System.Transactions;

    #endregion Using Directives

    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R>
        where T : SaveMerchantReq, new()
        where R : SaveMerchantRes, new()
    {
        #region Methods

        /// <summary>
        /// Validate Request.
        /// </summary>
        /// <param name="requestParameter">
        /// the request Parameter.
        /// </param>
        protected override void ValidateRequest(T requestParameter)
        {

            // Writes the start marker to serviceLogs. The matching end marker at the bottom is
            // written only when every check passes, because each failure leaves the method by
            // throwing.
            this.serviceLogs.AppendLine(string.Format("--- Start ValidateRequest  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));

            #region null Validation

            //Begin NULL Validation of the Request
            if (requestParameter == null || requestParameter.Merchant == null)
            {
                // A missing request or merchant is raised as a system exception, while the field
                // checks below raise business exceptions.
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            //End NULL Validation of the Request

            #endregion

            #region request parameter validation

            if (requestParameter.Merchant.IsDeleted == false)
            {
                // Every check in this block is skipped when the request deletes the merchant. For
                // a Tahweel merchant, a null wallet account passes, but a wallet account with a
                // blank mobile number is rejected.
                if (requestParameter.Merchant.IsTahweel && requestParameter.MerchantWalletAccount != null && string.IsNullOrWhiteSpace(requestParameter.MerchantWalletAccount.MobileNumber))
                {
                    throw new SOLRANEXBusinessException("Invalid Meeza Digital Mobile Number.");
                }
                // Zero and negative IDs are rejected here, before the configured range check.
                if (requestParameter.Merchant.MerchantId <= 0)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantId);
                }

                if (string.IsNullOrWhiteSpace(requestParameter.Merchant.AcquirerId))
                {
                    // A blank acquirer ID is stored as an empty string, so the acquirer duplicate
                    // check below skips it.
                    requestParameter.Merchant.AcquirerId = string.Empty;
                }

                if (string.IsNullOrWhiteSpace(requestParameter.Merchant.MerchantName))
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantName);
                }

                // The TryParse results are ignored, so a missing or non-numeric setting leaves the
                // bound at 0.
                decimal merchantIdsFrom;
                decimal.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MerchantIdsFrom, requestParameter.Merchant.BankId), out merchantIdsFrom);

                decimal merchantIdsTo;
                decimal.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MerchantIdsTo, requestParameter.Merchant.BankId), out merchantIdsTo);

                // Both bounds are inclusive: with a range of 1000 to 1999, ID 1999 passes and 2000
                // fails. If MerchantIdsTo parses to 0, every positive ID fails, because IDs of 0
                // or less were already rejected.
                if (requestParameter.Merchant.MerchantId > merchantIdsTo || requestParameter.Merchant.MerchantId < merchantIdsFrom)
                {
                    throw new SOLRANEXBusinessException(string.Format(BusinessExceptionConstants.InvalidMerchanyInterval, merchantIdsFrom, merchantIdsTo));
                }

                // Begin Check If New Code  have Duplicated by Merchant Id
                this.currentmerchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.Merchant.MerchantId, true);

                // A merchant found with this ID counts as a duplicate only when it is a different
                // record. A match on the same MerchantRefId is the merchant being edited.
                if (this.currentmerchant != null && this.currentmerchant.MerchantRefId != requestParameter.Merchant.MerchantRefId)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.NotValidMerchantId);
                }
                // End Check If New Code  have Duplicated by Merchant Id


                // Begin Check If New Code  have Duplicated by Acquirer Id
                if (!string.IsNullOrWhiteSpace(requestParameter.Merchant.AcquirerId))
                {
                    // BankId.Value throws when the merchant has no bank ID, so a non-blank
                    // acquirer ID needs a bank ID to get past this line.
                    this.currentmerchant = MerchantDBHelper.GetMerchantByAcquirerId(requestParameter.Merchant.AcquirerId, requestParameter.Merchant.BankId.Value);

                    if (this.currentmerchant != null)
                    {
                        // The returned merchant's bank is compared again, and the record being
                        // edited is excluded by MerchantRefId.
                        if (this.currentmerchant.BankId == requestParameter.Merchant.BankId && this.currentmerchant.MerchantRefId != requestParameter.Merchant.MerchantRefId)
                        {
                            throw new SOLRANEXBusinessException(MwServerConstants.NotValidAquirerId);
                        }
                    }
                }
                // End Check If New Code  have Duplicated by Acquirer Id

                // Begin Check if VPOSAcquirer Id not duplicated in Terminal
                if (!string.IsNullOrWhiteSpace(requestParameter.VposAcquirerId))
                {
                    // Any existing terminal with this acquirer terminal ID in the same bank
                    // rejects the request. No terminal is excluded as belonging to this merchant.
                    if (TerminalDBHelper.GetTerminalByAcquirerTerminalId(requestParameter.VposAcquirerId, requestParameter.Merchant.BankId.Value) != null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminalAquirerId);
                    }
                }
                // End Check if VPOSAcquirer Id not duplicated in Terminal

                // Begin Check if WebAcquirer Id not duplicated in Terminal
                if (!string.IsNullOrWhiteSpace(requestParameter.WebAcquirerId))
                {
                    // Applies the same terminal check to the web acquirer ID, with the same
                    // message.
                    if (TerminalDBHelper.GetTerminalByAcquirerTerminalId(requestParameter.WebAcquirerId, requestParameter.Merchant.BankId.Value) != null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminalAquirerId);
                    }
                }
                // End Check if WebAcquirer Id not duplicated in Terminal

                // Begin Check If New Code  have Duplicated by Merchant Name
                this.currentmerchant = MerchantDBHelper.GetMerchantByMerchantName(requestParameter.Merchant.MerchantName, requestParameter.Merchant.BankId.GetValueOrDefault());

                // This is the method's last write to currentmerchant, so BeforeExecute sees the
                // merchant with this name in this bank, or null. When BankId is null,
                // GetValueOrDefault searches bank 0.
                if (this.currentmerchant != null && this.currentmerchant.MerchantRefId != requestParameter.Merchant.MerchantRefId)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.NotValidMerchantName);
                }
                // End Check If New Code  have Duplicated by Merchant Name

                // Validate VPOS Enable/Disable : If terminal linked to merchant and VPOS type disable this shold by some message
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName.ToUpper() == Common.Constants.EnvironmentName.Develop.ToString().ToUpper()
                    && requestParameter.Merchant.MerchantRefId > 0 && !requestParameter.Merchant.VPOSEnabled)
                {
                    // Runs only in the Develop environment, compared case-insensitively. It
                    // applies only to an existing merchant (MerchantRefId above 0) whose VPOS is
                    // turned off, and it refuses while any VPOS terminal is still linked to that
                    // merchant.
                    var vPOSTerminals = TerminalDBHelper.GetAllTerminalsByMerchantAndTerminalTypeName(requestParameter.Merchant.MerchantRefId, TerminalTypes.VPOS);

                    if (vPOSTerminals != null && vPOSTerminals.Count > 0)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.VPOSTerminalDelete);
                    }
                }

            }

            // Runs for delete and non-delete requests alike. When both IDs are set,
            // MerchantParentId wins and only the parent is loaded.
            if (requestParameter.Merchant.MerchantParentId.HasValue || requestParameter.Merchant.AggregatorId.HasValue)
            {
                this.parentMerchant = MerchantDBHelper.GetMerchant(requestParameter.Merchant.MerchantParentId.HasValue ? requestParameter.Merchant.MerchantParentId.GetValueOrDefault() : requestParameter.Merchant.AggregatorId.GetValueOrDefault(), false);
                // The parent must exist and must have no parent or aggregator of its own, which
                // keeps nesting to one level. A parent that is not found gets the same message.
                if (this.parentMerchant == null || this.parentMerchant.MerchantParentId.HasValue || this.parentMerchant.AggregatorId.HasValue)
                {
                    throw new SOLRANEXSystemException("The parent is already sub merchant.");
                }


                if (requestParameter.Merchant.MerchantParentId.HasValue)
                {
                    // The child limit applies only in the Develop environment. Here the name is
                    // compared with case-sensitive Equals rather than upper-cased.
                    if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName.Equals(Common.Constants.EnvironmentName.Develop.ToString()))
                    {
                        int childMerchantsLimit;
                        int.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ChildMerchantCountLimit, requestParameter.Merchant.BankId), out childMerchantsLimit);
                        // A missing or non-numeric limit parses to 0, which switches the limit
                        // off.
                        if (childMerchantsLimit > 0)
                        {
                            var childMerchants = MerchantDBHelper.GetChildMerchantByMerchantRefId(this.parentMerchant.MerchantRefId);
                            // A merchant already in the parent's child list always passes. A new
                            // merchant (MerchantRefId 0 or less), or one not yet under this
                            // parent, fails once the count reaches the limit: with a limit of 5,
                            // the sixth child is refused.
                            if ((requestParameter.Merchant.MerchantRefId <= 0 || childMerchants.FindIndex(s => s == requestParameter.Merchant.MerchantRefId) == -1) && childMerchants.Count >= childMerchantsLimit)
                                throw new SOLRANEXBusinessException("You have reached maximum number of child merchants.");
                        }

                    }
                }
            }
            #endregion
            this.serviceLogs.AppendLine(string.Format("--- End ValidateRequest  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));

        }

        /// <summary>
        /// Before SaveMerchant Execution
        /// </summary>
        /// <param name="requestParameter">merchant information</param>
        /// <param name="responseParameter">merchant information after save</param>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // Relies on currentmerchant as ValidateRequest left it. For a delete request
            // ValidateRequest does not assign that field, so the aggregator check below reads
            // whatever value it already held.
            this.serviceLogs.AppendLine(string.Format("--- Start BeforeExecute  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));

            // A delete is refused while terminals, sub-merchants or a nonzero AMS balance remain.
            if (requestParameter.Merchant.IsDeleted)
            {
                // Begin Check If Related to Terminal before merchant
                if (TerminalMerchantDBHelper.CheckTerminalsBeforDeleteMerchant(requestParameter.Merchant.MerchantRefId))
                {
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.TerminalRelatedToOneMerchant);
                }

                // Only a merchant held in currentmerchant as an aggregator is checked for
                // sub-merchants by aggregator. The next check asks GetSubMerchantIds for every
                // merchant being deleted.
                if (this.currentmerchant != null && this.currentmerchant.IsAggregator && MerchantDBHelper.CheckFoundSubMerchantForAggregator(requestParameter.Merchant.MerchantRefId))
                {
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.SubMerchantRelatedToAggregatorMerchantDelete);
                }

                // End Check If Related to Terminal or Merchant Balance to Merchant

                // Begin Check If Related to Sub Merchant
                if (MerchantDBHelper.GetSubMerchantIds(requestParameter.Merchant.MerchantRefId).Any())
                {
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.SubMerchantRelatedToMerchantDelete);
                }

                // Both signs block the delete, with different messages: a positive balance must be
                // withdrawn first, and a negative one is pending. Only a balance of exactly 0
                // passes.
                long balance = AMSBalanceDBHelper.GetMerchantAMSBalance(requestParameter.Merchant.MerchantRefId).Balance;
                if (balance > 0)
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.MerchantHasBalanceShouldBeWithdrawalFirst);
                if (balance < 0)
                    throw new SOLRANEXBusinessException("Merchant has pending balance please check negative balance report");

            }
            else
            {
                // When editing, an aggregator may drop its aggregator flag only if no sub-merchant
                // is linked to it.
                if (this.currentmerchant != null && this.currentmerchant.IsAggregator && !requestParameter.Merchant.IsAggregator && MerchantDBHelper.CheckFoundSubMerchantForAggregator(requestParameter.Merchant.MerchantRefId))
                {
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.SubMerchantRelatedToAggregatorMerchantChangeIsAggregator);
                }
            }

            #region Check If New Code Have Duplicated by User Profile
            if (true)
            {
                this.serviceLogs.AppendLine(string.Format("--- Start GetUserProfileByUserName at BeforeExecute  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));

                // Any existing user profile with the requested portal user name rejects the
                // request, whatever the merchant's MerchantRefId.
                UserProfile userProfile = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.MerchantUserName);

                this.serviceLogs.AppendLine(string.Format("--- End GetUserProfileByUserName at BeforeExecute  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));

                if (userProfile != null)
                {
                    throw new SOLRANEXBusinessException("The portal Login Username for this merchant is already used before!");
                }
            }
            #endregion
            this.serviceLogs.AppendLine(string.Format("--- Start Check If Remove mVisa Account at BeforeExecute  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));

            // Applies only to an existing merchant whose request carries no mVisa account, that
            // is, a save that would drop the account.
            if (requestParameter.Merchant.MerchantRefId > 0)
            {
                if (requestParameter.MerchantmVisaAccount == null)
                {
                    #region Check if mVisa Account will Remove
                    // Counts the terminals linked to this merchant's mVisa account.
                    Common.DbPropertyLayer.EntityCount entityCount = CountDBHelper.GetEntityCount(Common.Constants.CountEntities.NumberOfTerminalsLinkedTomVisaAccount, 0, 0, 0, requestParameter.Merchant.MerchantRefId, null, null, null, null);

                    // More than one linked terminal blocks the removal; a count of 0 or 1, or a
                    // null result, lets the account go.
                    if (entityCount != null && entityCount.Count > 1)
                    {
                        if (requestParameter.Merchant.mVisaAccountId.HasValue)
                        {
                            // Before the exception is thrown, the response is filled with the
                            // stored mVisa account and the current bin-range flag.
                            responseParameter.MerchantmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(requestParameter.Merchant.mVisaAccountId.GetValueOrDefault());

                            //set flag to not hide is set bin range
                            responseParameter.IsSetmVisaBinRange = this.currentmerchant.IsSetmVisaBinRange;
                        }
                        throw new SOLRANEXBusinessException(BusinessExceptionConstants.RelatedDigitalQRTerminalEnablemVisa);
                    }
                    #endregion
                }
            }

            // Reached only when the mVisa removal check did not throw.
            this.serviceLogs.AppendLine(string.Format("--- End Check If Remove mVisa Account at BeforeExecute  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));

            #region Check If now allow to change IsSetmVisaBinRange Flag
            // Compared against currentmerchant, so when it is null no change is detected. A change
            // is refused for any non-aggregator. It is also refused for an aggregator that already
            // has a stored mVisa account and sends one in the request.
            if (this.currentmerchant != null && this.currentmerchant.IsSetmVisaBinRange != requestParameter.Merchant.IsSetmVisaBinRange)
            {
                if (((requestParameter.MerchantmVisaAccount != null && this.currentmerchant.mVisaAccountId.HasValue && requestParameter.Merchant.IsAggregator) || requestParameter.Merchant.IsAggregator == false))
                {
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.InvalidChangeIsSetmVisaBinRange);
                }
            }
            #endregion

            // End marker, reached only when every check in BeforeExecute passed.
            this.serviceLogs.AppendLine(string.Format("--- End BeforeExecute  MerchantId:{0} - MerchantRefId: {1} - Date {2}", requestParameter.Merchant.MerchantId, requestParameter.Merchant.MerchantRefId, DateTime.Now));

        }


        /// <summary>
        /// Loads the limits of the merchants whose aggregator is this MerchantRefId. The request is
        /// rejected when any sub-merchant exceeds the aggregator on daily amount, daily count,
        /// per-transaction maximum or monthly amount. An aggregator limit of 0 or less skips that
        /// comparison, as does an empty or null sub-merchant list.
        /// </summary>
        private static void ValidateSubMerchantLimit(T requestParameter)
        {
            #region Aggregator Validation
            //aggregator merchant Limit should be bigger than sub merchants .
            var subMerchantLimits = MerchantDBHelper.GetMerchantLimitByAggregatorId(requestParameter.Merchant.MerchantRefId);
            if (subMerchantLimits != null && subMerchantLimits.Any())
            {
                if (requestParameter.MerchantTransactionLimit.DailyLimitAmount > 0)
                {
                    // Only strictly greater values fail. With an aggregator daily limit of 10000,
                    // a sub-merchant at 12000 throws and one at 10000 passes.
                    if (subMerchantLimits.Any(x => x.DailyLimitAmount > requestParameter.MerchantTransactionLimit.DailyLimitAmount))
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.AggregatorMerchantLimitBiggerThenSubMerchant);
                    }
                }

                // Same comparison for the daily transaction count: with an aggregator count of 50,
                // a sub-merchant allowing 60 throws.
                if (requestParameter.MerchantTransactionLimit.MaxTxnCountDay > 0)
                {
                    if (subMerchantLimits.Any(x => x.MaxTxnCountDay > requestParameter.MerchantTransactionLimit.MaxTxnCountDay))
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.AggregatorMerchantLimitBiggerThenSubMerchant);
                    }
                }

                // Same comparison for the largest single transaction.
                if (requestParameter.MerchantTransactionLimit.MaxTxnLimit > 0)
                {
                    if (subMerchantLimits.Any(x => x.MaxTxnLimit > requestParameter.MerchantTransactionLimit.MaxTxnLimit))
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.AggregatorMerchantLimitBiggerThenSubMerchant);
                    }
                }

                if (requestParameter.MerchantTransactionLimit.MinTxnAmount > 0)
                {
                    if (!subMerchantLimits.Any(x => x.MinTxnAmount > requestParameter.MerchantTransactionLimit.MinTxnAmount))
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.AggregatorMerchantLimitBiggerThenSubMerchant);
                    }
                }

                // Same comparison for the monthly amount; each check throws the same message
                // constant.
                if (requestParameter.MerchantTransactionLimit.MonthlyLimitAmount > 0)
                {
                    if (subMerchantLimits.Any(x => x.MonthlyLimitAmount > requestParameter.MerchantTransactionLimit.MonthlyLimitAmount))
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.AggregatorMerchantLimitBiggerThenSubMerchant);
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
