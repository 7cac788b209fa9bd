/*
 * Returns a merchant's balance and the decimal fraction of the bank's default currency.
 * ValidateRequest loads the merchant by MerchantRefId and rejects the request when the merchant is
 * missing or belongs to another bank. Execute then reads the balance in one of two ways: when
 * ParentId is set, it sums every balance record for the merchant under that parent; otherwise it
 * takes the merchant's single balance record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Transactions;
using Framework.Core;
using Common.Message;
using Common.Constants;
using Common.Exceptions;
using Common.Structure;
using Common.Message.NotificationMessages;
using SOLRANEX.DBHelper;
using Framework.Manager;
using Common.Message.TransactionMessages;
using Common.Structure.Parser;
using Common.DbPropertyLayer;
using Framework.Definitions;
using Common.Message.MobileMessages;
using Newtonsoft.Json;
using Common.Helpers;



namespace SOLRANEX.TransactionManagement
{
    public class FetchMerchantBalance : FetchMerchantBalance<FetchMerchantBalanceReq, FetchMerchantBalanceRes>
    {
    }

    public class FetchMerchantBalance<T, R> : Framework.Core.TransformOperationBase<T, R>
        where T : FetchMerchantBalanceReq, new()
        where R : FetchMerchantBalanceRes, new()
    {
        private Merchant merchant { get; set; }
        protected override void ValidateRequest(T requestParameter)
        {
                 // The loaded merchant is kept in the field. Both failure cases raise the same
                 // InvalidRequest error, so the caller cannot tell an unknown merchant from a
                 // merchant of another bank.
                 merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId, false);
                if (merchant == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
                }

                if (merchant.BankId != requestParameter.BankId)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
                }

           
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {

            int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId).ParamValue));
            // Stays 0 when ParentId is set but no balance records come back.
            long balance = 0;

            if (requestParameter.ParentId.HasValue)
            {
                List<AMSBalance> balances = AMSBalanceDBHelper.GetMerchantAMSBalance(requestParameter.MerchantRefId, requestParameter.ParentId);

                if (balances != null && balances.Any())
                {
                    // For example, records of 150 and 250 give a balance of 400.
                    balance = balances.Sum(x => x.Balance);
                }
            }
            else
            {
                // The single record's Balance is cast to long before it is stored in the response.
                balance = (long)AMSBalanceDBHelper.GetMerchantAMSBalance(requestParameter.MerchantRefId).Balance;
            }

            responseParameter.MerchantBalance = balance;

            responseParameter.DecimalFraction = decimalFraction;
            responseParameter.Success = SuccessEnum.Success;

        }
    }
}
