/*
 * Looks up fee records for a bank and returns them with the decimal fraction of the bank's default
 * currency. A positive Id fetches that single fee. Otherwise every fee of the bank is fetched,
 * filtered by TypeId and IsSystem. The result list is created before either lookup, so callers get
 * an empty list rather than null when nothing matches.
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
    public class FetchFees : FetchFees<FetchFeesReq, FetchFeesRes>
    {
    }

    public class FetchFees<T, R> : Framework.Core.TransformOperationBase<T, R>
        where T : FetchFeesReq, new()
        where R : FetchFeesRes, new()
    {

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // BankId.Value throws if BankId is null. A missing default currency gives null through
            // the ?. operator, and Convert.ToInt32 turns null into 0.
            int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId.Value)?.ParamValue));

            responseParameter.DecimalFraction = decimalFraction;

            responseParameter.ListFees = new List<FeesViewModel>();

            // When Id is null, the lifted comparison is false, so a null Id takes the list branch
            // just like 0 does.
            if (requestParameter.Id > 0)
            {
                var fee = FeesDBHelper.GetFees(requestParameter.Id.Value,requestParameter.BankId,requestParameter.IsSystem);

                if (fee != null)
                {
                    responseParameter.ListFees.Add(fee);
                }
            }
            else
            {
                var fees = FeesDBHelper.GetFeesByBankId(requestParameter.BankId, requestParameter.TypeId, requestParameter.IsSystem);

                if (fees != null && fees.Any())
                {
                    responseParameter.ListFees.AddRange(fees);
                }
            }

        }
    }
}
