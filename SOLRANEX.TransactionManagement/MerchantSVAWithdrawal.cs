/*
 * Withdraws a single amount from one merchant's AMS balance. BeforeExecute checks the merchant ref
 * id and the requested amount. It also checks that the merchant's bank matches the bank of the
 * requesting user's profile. Execute converts the amount using the decimal fraction of the bank's
 * default currency and compares it with the stored balance. If the balance covers it, Execute
 * posts one negative withdrawal entry inside a ReadCommitted TransactionScope; otherwise it throws
 * InvalidRequest.
 */
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.TransactionManagement.BusinessRules.MerchantRules;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Transactions;

namespace SOLRANEX.TransactionManagement
{
    public class MerchantSVAWithdrawal : MerchantSVAWithdrawal<MerchantWithdrawalAMSReq, MerchantWithdrawalAMSRes>
    {
        public MerchantSVAWithdrawal()
        {
        }
    }
    public class MerchantSVAWithdrawal<T, R> : TransformOperationBase<T, R>
        where T : MerchantWithdrawalAMSReq, new()
        where R : MerchantWithdrawalAMSRes, new()
    {
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // The profile is loaded with a null CurrentUserId treated as 0. Its BankId is the one
            // the merchant must share.
            var __MerchantUserProfile = UserProfileDBHelper.GetUserProfile(requestParameter.CurrentUserId.GetValueOrDefault(), false);

            // These two merchant checks run only when a Merchant is supplied. Both failures report
            // the generic InvalidRequest code.
            if (requestParameter.Merchant != null && requestParameter.Merchant.MerchantRefId <= 0)
                throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.InvalidRequest);

            if (requestParameter.Merchant != null && requestParameter.Merchant.BankId != __MerchantUserProfile.BankId)
                throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.InvalidRequest);

            if (requestParameter.AMSTransactionAmount <= 0)
                throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.InvalidRequest);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The currency comes from the merchant bank's default-currency setting, whose
            // ParamValue is parsed as an integer currency id.
            var __MerchantLocalCurrency = Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(MerchantDBHelper
                .GetMerchant(requestParameter.Merchant.MerchantRefId, false).BankId.Value).ParamValue);

            var __MerchantBalance = AMSBalanceDBHelper
               .GetMerchantAMSBalance(requestParameter.Merchant.MerchantRefId).Balance;

            int __TransactionDecimalFraction = CurrencyManagement.GetDecimalFraction(__MerchantLocalCurrency); ;

            // A converted amount exactly equal to the balance is allowed. Example: with a balance
            // of 5000, a converted amount of 5000 passes and 5001 throws.
            if (AmountConverter.ConvertToPiaster(requestParameter.AMSTransactionAmount, __TransactionDecimalFraction) <= __MerchantBalance)
            {
                using (var scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions
                {
                    IsolationLevel = IsolationLevel.ReadCommitted,
                }))
                {
                    // The merchant is reloaded, and the posted net amount is the converted amount
                    // negated.
                    new AMSService().ExecuteOperation(
                                new AMSReq
                                {
                                    IsWithdrawalTransaction = true,
                                    Merchant = MerchantDBHelper.GetMerchant(requestParameter.Merchant.MerchantRefId, false),
                                    AMSTransactionNetAmount = AmountConverter.ConvertToPiaster(requestParameter.AMSTransactionAmount, __TransactionDecimalFraction) * -1,
                                    SettlementDate = DateTime.Today,
                                    TransactionTypeId = (int)Framework.Core.TransactionType.MerchantWithdrawal
                                });

                    scope.Complete();
                }
            }
            else
                throw new SOLRANEXBusinessException(Common.Constants.MwServerConstants.InvalidRequest);

            // Reached only when the posting scope completed, because the insufficient-balance path
            // throws.
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
