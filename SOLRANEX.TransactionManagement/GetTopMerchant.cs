/*
 * Returns per-merchant transaction amounts for a bank from a start date, as rows of merchant name
 * and converted amount. BeforeExecute rejects invalid input before any query runs. Execute turns
 * any exception from the query or the conversion into a Failure response with null Data rather
 * than letting it propagate.
 */
#region Using Directives

using Common.Constants;
using Common.DbPropertyLayer;
using Common.Definitions;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;

#endregion Using Directives

namespace SOLRANEX.TransactionManagement
{
    #region Legacy

    /// <summary>
    /// Fixes the generic operation to the top-merchant request and response types.
    /// </summary>
    [JsonNetFilter]
    public class GetTopMerchant : GetTopMerchant<GetTopMerchantReq, GetTopMerchantRes>
    {
        public GetTopMerchant() : base()
        {
        }
    }

    #endregion Legacy

#pragma warning disable 1591

    public class GetTopMerchant<T, R> : TransformOperationBase<T, R>
        where T : GetTopMerchantReq, new()
        where R : GetTopMerchantRes, new()
    {
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // A bank id of zero or less, or an unset FromDate, throws InvalidRequest.
            if (requestParameter.BankId <= 0 || requestParameter.FromDate == DateTime.MinValue)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                List<TransactionsDataGrouped> lst = TransactionDBHelper.GetTransactionDataByBankIdNew(requestParameter.BankId, requestParameter.FromDate);
                List<object[]> data = new List<object[]>();

                foreach (TransactionsDataGrouped item in lst)
                {
                    // Each row is scaled with its own currency's decimal fraction, so rows in
                    // different currencies are converted independently.
                    int decimalFraction = CurrencyManagement.GetDecimalFraction(item.CurrencyID);

                    // Each row is a two-element object array of name and amount, kept in the order
                    // the query returned.
                    data.Add(new object[]
                    {
                        item.MerchantName,
                        AmountConverter.ConvertFromPiaster(item.Amount, decimalFraction)
                    });
                }

                responseParameter.Data = data;
                responseParameter.Success = SuccessEnum.Success;
            }
            catch (Exception)
            {
                responseParameter.Data = null;
                responseParameter.Success = SuccessEnum.Failure;
            }
        }
    }
}
