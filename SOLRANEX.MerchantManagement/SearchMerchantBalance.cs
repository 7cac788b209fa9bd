/*
 * Returns the balances for one merchant and their count. A missing or non-positive merchant id
 * gives an empty list, and the operation always reports success.
 */
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class SearchMerchantBalance : SearchMerchantBalance<SearchMerchantBalanceReq, SearchMerchantBalanceRes>
    {
    }
    public class SearchMerchantBalance<T, R> : TransformOperationBase<T, R> where T : SearchMerchantBalanceReq, new() where R : SearchMerchantBalanceRes, new()
    {


        #region protected Methods
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // No query runs for ids of zero or less, so the response list is never null.
            if (requestParameter.MerchantRefId > 0)
            {
                responseParameter.MerchantBalances = ShadowBalanceDBHelper.GetMerchantBalance(requestParameter.MerchantRefId);
            }
            else
            {
                responseParameter.MerchantBalances = new List<MerchantBalance>();
            }

            // The count is taken from the rows returned, for example three balances give a
            // TotalCount of 3.
            responseParameter.TotalCount = responseParameter.MerchantBalances.Count();

            responseParameter.Success = SuccessEnum.Success;
        }
        #endregion

    }
}
