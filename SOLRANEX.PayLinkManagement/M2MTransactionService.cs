/*
 * Moves an amount from the request merchant's wallet to another merchant's wallet through the
 * wallet system, then records the move once for each side. The request passes in order through
 * field parsing, a receiver check, a wallet check for both merchants, the wallet call, and finally
 * two stored transactions. Both stored rows carry the wallet system's transaction id, which links
 * the send to the receive. Nothing is stored unless the wallet system answers with success.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.PWMS;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A transfer from the request merchant's wallet to another active wallet merchant's (merchant to merchant): the wallet
    /// system moves it between the two wallets (Deposit_EX, from and to their mobiles) and each merchant gets its transaction
    /// (M2M send and M2M receive, approved, the wallet system's transaction as their external receipt). The secure hash also
    /// covers the amount and the receiver
    /// </summary>
    public class M2MTransactionService : PayLinkOperationBase<SendM2MReq, SendM2MRes>
    {
        /// <summary>
        /// The values go into the hash as the request's own strings, unparsed, so the amount is
        /// signed exactly as the client sent it.
        /// </summary>
        protected override Dictionary<string, string> GetSecureHashData(SendM2MReq requestParameter)
        {
            return new Dictionary<string, string>
            {
                { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn }, { nameof(requestParameter.ReceiverMerchantId), requestParameter.ReceiverMerchantId }
            };
        }

        protected override void CheckRequiredFields(SendM2MReq requestParameter)
        {
            // The amount must be a positive whole number: "1500" passes, while "0", "-5" and
            // "12.5" are each rejected.
            if (!long.TryParse(requestParameter.AmountTrxn, out long amount) || amount <= 0)
                errors.Add(MwServerConstants.AmountTrxn);
            // Both checks add to the same error list, so one request can report both fields at
            // once.
            if (!decimal.TryParse(requestParameter.ReceiverMerchantId, out decimal receiver))
                errors.Add(nameof(requestParameter.ReceiverMerchantId));
        }

        protected override void ExecuteInternal(SendM2MReq requestParameter, SendM2MRes responseParameter)
        {
            var receiver = MerchantDBHelper.GetMerchantByMerchantId(decimal.Parse(requestParameter.ReceiverMerchantId));
            // A receiver with the sender's own MerchantRefId gets the same not-exists error as a
            // missing one, so a merchant cannot send to itself.
            if (receiver == null || receiver.IsDeleted || !receiver.IsActive || receiver.MerchantRefId == requestMerchant.MerchantRefId)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
            }
            // Both merchants need a wallet account id that resolves to a wallet, because the
            // wallet system addresses each side by the wallet's mobile number.
            var from = requestMerchant.WalletAccountId.HasValue ? WalletAccountDBHelper.GetWalletAccountById(requestMerchant.WalletAccountId.Value) : null;
            var to = receiver.WalletAccountId.HasValue ? WalletAccountDBHelper.GetWalletAccountById(receiver.WalletAccountId.Value) : null;
            if (from == null || to == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotWallet);
            }
            // The stored transactions keep this whole-number amount, while the wallet system gets
            // it converted by the currency's decimal fraction.
            var amount = long.Parse(requestParameter.AmountTrxn);
            // The currency comes from the sender's bank default, and Store parses the same string
            // again as a short.
            var currency = SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.Value)?.ParamValue;
            var transfer = new DepositExReq
            {
                From = from.MobileNumber,
                To = to.MobileNumber,
                Amount = AmountConverter.ConvertFromPiaster(amount, CurrencyManagement.GetDecimalFraction(Convert.ToInt32(currency))),
                ChannelId = CubePwmsChannelId
            };
            // This hash covers only the channel id and is keyed with the CubePwms secret, not with
            // the merchant's key.
            transfer.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string>
            {
                { SecureHashKeys.Channel2.ToString(), transfer.ChannelId.ToString() }
            }), CubePwmsSecretKey);
            // Request and reply are serialized before the checks below, so a failed or empty reply
            // is kept as well.
            ExternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(transfer);
            var moved = PWMSCommunicator.Instance.SendRequest<DepositExRes>(transfer, PWMSCommunicatorActions.Deposit_EX, RequestLanguage);
            ExternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(moved);
            // No reply counts as a connection fault, while a reply without success carries the
            // wallet system's own message.
            if (moved == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            if (!moved.Success)
            {
                throw new SOLRANEXBusinessException(moved.Message);
            }
            responseParameter.ExternalTxnId = moved.TxnId;
            responseParameter.SystemReference = Store(requestMerchant, requestTerminal, TransactionTypeLookup.M2MSend, amount, currency, moved.TxnId, requestParameter.Description);
            // The receiver's digital QR terminal is preferred, then its default terminal; with
            // neither, Store writes terminal id 0 and no node.
            var receiverTerminal = TerminalDBHelper.GetMerchantDigitalQRTerminal(receiver.MerchantRefId) ?? TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(receiver.MerchantRefId);
            responseParameter.ReceiverSystemReference = Store(receiver, receiverTerminal, TransactionTypeLookup.M2MReceive, amount, currency, moved.TxnId, requestParameter.Description);
            // The operation's log points at the sender's transaction, not the receiver's.
            TransactionLogId = responseParameter.SystemReference;
            responseParameter.Success = true;
        }

        /// <summary>
        /// Saves one transaction with a success response code and returns its id, which becomes the
        /// system reference; the description goes into URN.
        /// </summary>
        private static long Store(Merchant merchant, Terminal terminal, TransactionTypeLookup type, long amount, string currency, string walletTxnId, string description)
        {
            return TransactionDBHelper.SaveTransaction(new Transaction
            {
                Date = DateTime.Now,
                Amount = amount,
                CurrencyId = short.Parse(currency),
                MerchantId = merchant.MerchantId,
                MerchantRefId = merchant.MerchantRefId,
                AggregatorId = merchant.AggregatorId,
                MerchantName = merchant.MerchantName,
                TerminalId = terminal?.TerminalId ?? 0,
                TerminalNodeId = terminal?.NodeId,
                TxnTypeId = (int)type,
                ResponseCode = (int)TransactionResponseStatus.Success,
                ExternalReceiptNo = walletTxnId,
                URN = description
            });
        }
    }
}
