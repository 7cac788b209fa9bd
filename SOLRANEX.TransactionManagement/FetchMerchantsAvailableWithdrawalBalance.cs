/*
 * Lists how much each stored-value merchant of a bank can withdraw. It builds one transaction
 * search for settled, non-withdrawal transactions of SVA merchants and fetches every match in a
 * single page. It then groups the rows by MerchantID and returns, per merchant, the summed
 * NetAmount together with that merchant's transactions. The Merchant list is set to a non-null
 * list in every path, though it can be empty.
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
    public class FetchMerchantsAvailableWithdrawalBalance : FetchMerchantsAvailableWithdrawalBalance<MerchantsAvailableWithdrawalBalanceReq, MerchantsAvailableWithdrawalBalanceRes>
    {
    }

    public class FetchMerchantsAvailableWithdrawalBalance<T, R> : Framework.Core.TransformOperationBase<T, R>
        where T : MerchantsAvailableWithdrawalBalanceReq, new()
        where R : MerchantsAvailableWithdrawalBalanceRes, new()
    {

        protected override void Execute(T requestParameter, R responseParameter)
        {
            SearchAMSTransactionReq request = new SearchAMSTransactionReq();
            request.DisplayStart = 0;
            // Start 0 and length int.MaxValue make the paged grid search return all matching rows
            // at once.
            request.DisplayLength = int.MaxValue;
            request.BankId = requestParameter.BankId;
            request.IsSettled = true;
            request.MerchantIsSVA = true;

            // Leaving withdrawals out means only incoming settled amounts count toward the
            // available balance.
            request.IsWithdrawal = false;

            // For a bank id that is not positive, no currency lookup is made and DecimalFraction
            // keeps its default value.
            if (requestParameter.BankId > 0)
            {
                int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId).ParamValue));
                responseParameter.DecimalFraction = decimalFraction;
            }

            List<AMSTransactionSearch> merchants = AMSTransactionsDBHelper.AMSTransactionSearchGrid(request);

            if (merchants != null && merchants.Any())
            {
                var merchantsGroupBy = merchants.GroupBy(x => x.MerchantID).ToList();

                if (merchantsGroupBy != null && merchantsGroupBy.Any())
                {
                    responseParameter.Merchant = new List<MerchantAMSBalance>();
                    foreach (var item in merchantsGroupBy)
                    {
                        // Every row in a group shares one MerchantID, so Max simply picks a value
                        // from the group. For name and ref ID, Max returns the greatest value
                        // found in the group. For example, rows with NetAmount 100 and -30 give an
                        // Amount of 70.
                        MerchantAMSBalance merchant = new MerchantAMSBalance()
                        {
                            Amount = (decimal)item.Sum(x => x.NetAmount),
                            MerchantID = item.Max(x => x.MerchantID),
                            MerchantName = item.Max(x => x.MerchantName),
                            MerchantRefID = item.Max(x => x.MerchantRefID),
                            Transactions = item.ToList()
                        };

                        responseParameter.Merchant.Add(merchant);

                    }

                }
            }
            else
            {
                responseParameter.Merchant = new List<MerchantAMSBalance>(); 
            }

            // Success is set even when no merchants are found.
            responseParameter.Success = SuccessEnum.Success;

        }
    }
}
