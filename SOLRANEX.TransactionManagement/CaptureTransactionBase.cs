/*
 * Captures a transaction for an authenticated user. The user name and password are checked against
 * the user profile store and the membership provider. The request amount is then converted with
 * the currency's decimal fraction and sent to CaptureTransactionBase, and the status, errors and
 * external id of its result are copied back. ComposeData builds a key-sorted query-style string
 * from a dictionary.
 */
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.TransactionManagement.BusinessRules;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.TransactionManagement
{
    public class CaptureTransaction : CaptureTransaction<CaptureTransactionReq, CaptureTransactionRes>
    {
        public CaptureTransaction()
        {
        }
    }
    public class CaptureTransaction<T, R> : TransformOperationBase<T, R>
        where T : CaptureTransactionReq, new()
        where R : CaptureTransactionRes, new()
    {
        Merchant cuurentMerchant;
        bool isShadowUpdated;
        protected override bool CheckSystemMode
        {
            get
            {
                // Always true, so the base operation is told to check the system mode for
                // captures.
                return true;
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {

            // Both credentials are required. An unknown user and a wrong password then raise the
            // same InvalidUserName code.
            if (string.IsNullOrEmpty(requestParameter.UserName) ||
                string.IsNullOrEmpty(requestParameter.UserPassword))
                throw new SOLRANEXBusinessException(Common.Constants.BusinessExceptionConstants.SetUserNameAndPassword);

            if (UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName) == null)
                throw new SOLRANEXBusinessException(Common.Constants.BusinessExceptionConstants.InvalidUserName);

            if (!System.Web.Security.Membership.Provider.ValidateUser(requestParameter.UserName, requestParameter.UserPassword))
                throw new SOLRANEXBusinessException(Common.Constants.BusinessExceptionConstants.InvalidUserName);


            Transaction lTransaction = null;
            // The stored transaction is read only for a positive id. Otherwise lTransaction stays
            // null and a null currency id is passed to GetDecimalFraction.
            if (requestParameter.TransactionId > 0)
                lTransaction = TransactionDBHelper.GetTransaction(requestParameter.TransactionId);
            var __validTransaction = new CaptureTransactionBase();
            var decimalFraction = CurrencyManagement.GetDecimalFraction(lTransaction?.CurrencyId == null ? (int?)null : (int)lTransaction.CurrencyId);
            // The amount is converted before delegation, so CaptureTransactionBase receives the
            // converted value together with the raw card data.
            var response = __validTransaction.ExecuteOperation(
                       new CaptureTransactionBaseReq
                       {
                           Amount = AmountConverter.ConvertToPiaster(requestParameter.Amount,decimalFraction),
                           CVV2 = requestParameter.CVV2,
                           ExpiryDate = requestParameter.ExpiryDate,
                           PAN = requestParameter.PAN,
                           RequestLanguage = this.RequestLanguage,
                           TransactionId = requestParameter.TransactionId
                       });
            responseParameter.ErrorTicket = response.ErrorTicket;
            responseParameter.ExternalTxnId = response.ExternalTxnId;
            responseParameter.Errors = response.Errors;
            responseParameter.Success = response.Success;
        }

        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            // A null dictionary yields an empty string, and an empty dictionary also ends up as an
            // empty string.
            if (requestParameters == null)
                return string.Empty;
            string lParamString = string.Empty;

            // Sorts pairs by key, so {b:2, a:1} becomes "a=1&b=2&" and the trim below returns
            // "a=1&b=2".
            requestParameters = requestParameters.OrderBy(pair => pair.Key)
                 .ToDictionary(pair => pair.Key, pair => pair.Value);

            foreach (var kvp in requestParameters)
            {
                lParamString += $"{kvp.Key}={kvp.Value}&";
            }
            // Trim removes ampersands from both ends, which drops only the trailing separator
            // here.
            return lParamString.Trim('&');
        }
    }
}
