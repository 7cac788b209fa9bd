/*
 * Sends a refund of a Tahweel transaction to PWMS and keeps the refund and merchant shadow
 * balances in step with the outcome. ExecuteOperation first adds the amount to the refund shadow
 * balance. Then, when a current merchant is set, it checks the merchant shadow balance limit and
 * removes the refund entry again if that check throws. It sends a ConfirmRefundTransfer request
 * carrying a secure hash. On a null or unsuccessful reply it calls both fail paths, and otherwise
 * it copies the PWMS result into the response. Balance services get amounts in piasters for EGP,
 * and IsShadowUpdated on the request carries the merchant balance state from the check to the fail
 * path.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages.PWMS;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;

namespace Framework.Core
{
    public class PWMSRefundBase : PWMSRefundBase<PWMSRefundReq, PWMSRefundRes>
    {
    }
    public class PWMSRefundBase<T, R> : SOLRANEXOperationBase<T, R>
            where T : PWMSRefundReq, new()
            where R : PWMSRefundRes, new()

    {
        /// <summary>
        /// Fills the caller's response in place. PWMS business faults are reported through Success
        /// and Message, while balance and connection failures throw.
        /// </summary>
        public void ExecuteOperation(T requestParameter, R responseParameter)
        {
            // A failure here throws before the merchant balance is checked or PWMS is called, so
            // nothing needs undoing.
            CheckRefundShadowBalanceLimit(requestParameter);
            // The "0" format writes the terminal id with no decimal part.
            var confirmRefundTransferReq = new ConfirmRefundTransferReq()
            {
                ChannelId = CubePwmsChannelId,
                MID = requestParameter.MerchantChannel.MerchantIdForSupportServices.ToString(),
                TID = requestParameter.Txn.TerminalId.ToString("0"),
                Amount = requestParameter.Amount,
                TahweelTxnId = requestParameter.Txn.ExternalReceiptNo,
                RefundReason = requestParameter.RefundReason,
                EnableMultiRefundPerBank = requestParameter.IsEnableMultiRefund
            };
            // Source and creator are forwarded only when refund details were supplied.
            if (requestParameter.RefundTransactionDetails != null)
            {
                confirmRefundTransferReq.RefundSource = requestParameter.RefundTransactionDetails.RefundSource;
                confirmRefundTransferReq.RefundUserCreatorId = requestParameter.RefundTransactionDetails.RefundUserCreatorId;
            }

            // The hash covers only amount, MID and channel id, with the amount in N2 form, so the
            // receiver must format it the same way for hashes to match.
            var secureVariablesDictionary = new Dictionary<string, string>
                {
                    {SecureHashKeys.Amount.ToString(), confirmRefundTransferReq.Amount.ToString("N2")},
                    {SecureHashKeys.MID.ToString(), confirmRefundTransferReq.MID},
                    {SecureHashKeys.ChannelId.ToString(),confirmRefundTransferReq.ChannelId.ToString() }
                };
            var securedDataString = SecureHashGenerator.ComposeData(secureVariablesDictionary);
            confirmRefundTransferReq.SecureHash =
                SecureHash.GenerateSecureHash(securedDataString, CubePwmsSecretKey);

            var merchantChannel = requestParameter.CurrentMerchant;
            if (merchantChannel != null)
            {
                try
                {
                    // Runs after the refund entry was added, so on failure the catch removes that
                    // entry before rethrowing the original exception.
                    CheckShadowBalanceLimit(requestParameter);
                }
                catch
                {
                    RefundShadowBalanceFailTahweel(requestParameter);
                    throw;
                }
            }
           
            var pwmsResponse =
                PWMSCommunicator.Instance.SendRequest<ConfirmRefundTransferRes>(confirmRefundTransferReq,
                    PWMSCommunicatorActions.ConfirmRefundTransfer);

           
            // A null reply counts as a connection error, and both balances go through their fail
            // paths before the throw.
            if (pwmsResponse == null)
            {
                ShadowBalanceFailTahweel(requestParameter);
                RefundShadowBalanceFailTahweel(requestParameter);
                throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
            }

            // The raw PWMS reply is kept as JSON for every non-null reply, whether it succeeded or
            // faulted.
            responseParameter.ExternalResponse = JsonConvert.SerializeObject(pwmsResponse);
            // Local time on a 12-hour clock with an AM/PM marker.
            responseParameter.ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
            // A business fault returns normally with PWMSBussinessFault and the PWMS message,
            // after both balances have been undone.
            if (!pwmsResponse.Success)
            {
                ShadowBalanceFailTahweel(requestParameter);
                RefundShadowBalanceFailTahweel(requestParameter);
                responseParameter.Success = SuccessEnum.PWMSBussinessFault;
                responseParameter.Message = pwmsResponse.Message;
                return;
            }

            // ExternalTxnId also fills RefNumber and NetworkReference.
            responseParameter.ExternalTxnId = pwmsResponse.ExternalTxnId;
            responseParameter.Success = SuccessEnum.Success;
            responseParameter.ReceiverAccountName = pwmsResponse.ReceiverName;
            responseParameter.ReceiverAccountNumber = pwmsResponse.ReceiverAccountNumber;
            responseParameter.ReceiverScheme = pwmsResponse.ReceiverScheme;
            responseParameter.RefNumber = pwmsResponse.ExternalTxnId;
            responseParameter.ReceiverAccountNumber = pwmsResponse.ReceiverAccountNumber;
            responseParameter.ReceiverName = pwmsResponse.ReceiverName;
            responseParameter.ReceiverScheme = pwmsResponse.ReceiverScheme;
            responseParameter.Message = CacheManager.Instance.GetTransactionResponseDescription((int)TxnResponses.ApprovedSuccessfully);
            responseParameter.NetworkReference = pwmsResponse.ExternalTxnId;
            responseParameter.TxnDate = pwmsResponse.TxnDate;
        }
        /// <summary>
        /// Maps C2B credit card and Vodafone Cash payments to their refund types; any other type id
        /// is returned unchanged.
        /// </summary>
        private int GetRefundTypeForTahweel(int txnTypeId)
        {
            var refundTxnTypeId = txnTypeId;
            switch (txnTypeId)
            {
                case ((int)TransactionsTypes.C2BCreditCardTransaction):
                    refundTxnTypeId = ((int)TransactionsTypes.C2BCCRefund);
                    break;
                 case ((int)TransactionsTypes.C2BVodafoneCashTransaction):
                    refundTxnTypeId = ((int)TransactionsTypes.C2BVFCashRefund);
                    break;
            }
            return refundTxnTypeId;
        }
        /// <summary>
        /// Passes the current IsShadowUpdated to ShadowBalanceFail and stores the state it returns.
        /// It is also called on PWMS failure when CurrentMerchant was null and no limit check ran.
        /// </summary>
        private void ShadowBalanceFailTahweel(T requestParameter)
        {
            // Amounts are sent as text in piasters, using the EGP decimal fraction for the
            // conversion.
            var decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode));
            var svr = new ValidateShadowBalance();
            var response = svr.ShadowBalanceFail(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = requestParameter.CurrentMerchant,
                TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                TerminalId = Convert.ToString(requestParameter.Txn.TerminalId),
                TxnTypeId = GetRefundTypeForTahweel(requestParameter.Txn.TxnTypeId),
                IsShadowUpdated = requestParameter.IsShadowUpdated,
                CurrencyId = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode)
            });
            requestParameter.IsShadowUpdated = response.IsShadowUpdated;
        }
        /// <summary>
        /// Uses the refund transaction type, not the original one. IsShadowUpdated is stored before
        /// the success test, so the fail path sees it even when this check fails.
        /// </summary>
        private void CheckShadowBalanceLimit(T requestParameter)
        {
            var decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode));
            var svr = new ValidateShadowBalance();
            var response = svr.ShadowBalanceCheckLimit(new ValidateShadowBalanceReq()
            {
                CurrentMerchant = requestParameter.CurrentMerchant,
                TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                TerminalId = Convert.ToString(requestParameter.Txn.TerminalId),
                TxnTypeId = GetRefundTypeForTahweel(requestParameter.Txn.TxnTypeId),
                CurrencyId = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode)
            },false,false);
            requestParameter.IsShadowUpdated = response.IsShadowUpdated;
            if (!response.Success)
            {
                throw new SOLRANEXBusinessException(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Adds the amount to the refund shadow balance for the original transaction;
        /// RefundShadowBalanceFailTahweel sends the same request with Remove.
        /// </summary>
        private void CheckRefundShadowBalanceLimit(T requestParameter)
        {
            var decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode));
            var svr = new ValidateRefundShadowBalance();
            var response = svr.RefundShadowBalanceCheck(new ValidateRefundShadowBalanceReq()
            {
                TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                MessageTypeID = (int)ActionTypes.Add,
                Transaction = requestParameter.Txn,
            });
            if (!response.Success)
            {
                throw new SOLRANEXBusinessException(response.ErrorMessage);
            }
        }
        private void RefundShadowBalanceFailTahweel(T requestParameter)
        {
            var decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode));
            var svr = new ValidateRefundShadowBalance();
            var response = svr.RefundShadowBalanceCheck(new ValidateRefundShadowBalanceReq()
            {
                TxnAmount = AmountConverter.ConvertToPiaster(requestParameter.Amount, decimalFraction).ToString(),
                MessageTypeID = (int)ActionTypes.Remove,
                Transaction = requestParameter.Txn,
            });
            if (!response.Success)
            {
                throw new SOLRANEXBusinessException(response.ErrorMessage);
            }
        }
    }
}
