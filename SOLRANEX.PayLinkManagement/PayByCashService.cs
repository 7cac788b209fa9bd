/*
 * Records a cash payment only after the merchant's one-time password checks out for the cash
 * purpose, the terminal node and the amount. CheckRequiredFields requires a positive whole amount
 * and an OTP. ExecuteInternal uses the OTP and only then saves an approved Cash transaction, whose
 * id becomes both TransactionLogId and the answer's SystemReference.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Records a cash payment that the merchant took on its terminal, confirmed by the OTP that GenerateMerchantCashOTP sent the
    /// merchant for its amount: stored approved as a transaction of the type Cash. The secure hash also covers the amount
    /// </summary>
    public class PayByCashService : PayLinkOTPOperationBase<PayByCashReq, PayByCashRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(PayByCashReq requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn } };
        }

        protected override void CheckRequiredFields(PayByCashReq requestParameter)
        {
            // The amount must be a whole number above zero, so "0" or "10.5" is refused.
            if (!long.TryParse(requestParameter.AmountTrxn, out long amount) || amount <= 0)
                errors.Add(MwServerConstants.AmountTrxn);
            if (string.IsNullOrWhiteSpace(requestParameter.OTP))
                errors.Add("OTP");
        }

        protected override void ExecuteInternal(PayByCashReq requestParameter, PayByCashRes responseParameter)
        {
            var amount = long.Parse(requestParameter.AmountTrxn);
            // The OTP is checked together with the MerchantCash purpose, this terminal's node and
            // the amount; where the check fails, InvalidOTP is thrown before any transaction is
            // saved.
            if (!PayLinkOTPDBHelper.UsePayLinkOTP((int)PayLinkOTPPurpose.MerchantCash, requestTerminal.NodeId, amount, requestParameter.OTP))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidOTP);
            }
            // Without a currency in the request the bank's default is used; either way it must be
            // a number that fits a short, as short.Parse below requires.
            var currency = string.IsNullOrWhiteSpace(requestParameter.CurrencyCodeTrxn)
                ? SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.Value)?.ParamValue : requestParameter.CurrencyCodeTrxn;
            var cash = new Transaction
            {
                Date = DateTime.Now,
                Amount = amount,
                CurrencyId = short.Parse(currency),
                MerchantId = requestMerchant.MerchantId,
                MerchantRefId = requestMerchant.MerchantRefId,
                AggregatorId = requestMerchant.AggregatorId,
                TerminalId = requestTerminal.TerminalId,
                TerminalNodeId = requestTerminal.NodeId,
                TxnTypeId = (int)TransactionTypeLookup.Cash,
                ResponseCode = (int)TransactionResponseStatus.Success,
                URN = requestParameter.MerchantReference,
                CardHolderName = requestParameter.PayerName,
                Mobile = requestParameter.PayerMobile,
                MerchantName = requestMerchant.MerchantName
            };
            // The id returned by the save is written back to the transaction and reused for the
            // log and the answer.
            cash.ID = TransactionDBHelper.SaveTransaction(cash);
            TransactionLogId = cash.ID;
            responseParameter.SystemReference = cash.ID;
            responseParameter.MerchantReference = cash.URN;
            // Twelve digits: two-digit year, month, day, 24-hour hour, minute and second.
            responseParameter.TxnDate = cash.Date.Value.ToString("yyMMddHHmmss");
            responseParameter.Success = true;
        }
    }
}
