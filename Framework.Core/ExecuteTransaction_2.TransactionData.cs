/*
 * Derives per-transaction state from a request and its destination host: the card number in plain,
 * masked and encrypted form, the entry mode, the transaction type id, and the adapter's settings.
 * The members share instance fields such as plainCardNo, maskedCardNo, encryptedCardNo,
 * TxnEntryMode, TxnTypeId and merchantChannel, so the order of calls matters. The card number has
 * to be filled before it is encrypted, and TxnEntryMode has to be set before FillAdapterData
 * copies it onto the adapter. The amount is taken from the response or the request depending on
 * the host's message format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Constants;
using Common.Message.CubeMessages;
using Common.DbPropertyLayer;
using SOLRANEX.Utilities;
using Common.Exceptions;
using Common.Message.Framework.core;
using SOLRANEX.Adapters;
using Framework.Manager;
using Hangfire;
using KellermanSoftware.CompareNetObjects;
using SOLRANEX.Security;
using Common.Message.CubeMessages.PayLink;
using Framework.Definitions;
using RestSharp;
using Newtonsoft.Json;
using Microsoft.Win32;

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
                                        where T : ExecuteTransactionReq, new()
        where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// Picks which side carries the amount. The response's HostID is looked up among the
        /// registered hosts.
        /// </summary>
        private string GetTransactionAmount(R responseParameter, T requestParameter)
        {
            var currentHost = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostID == ((ExecuteTransactionRes)responseParameter).HostID);
            // The response amount is used only for an ISO8583_1987_MPD host with MTI 0200 and
            // processing code 020000 or 220000. If the host is not found, or any other combination
            // applies, the request amount is returned.
            if (currentHost != null && (currentHost.MessageFormat == MessageFormat.ISO8583_1987_MPD && ((((ExecuteTransactionRes)responseParameter).MessageTypeID == MessageTypeConstants.MT0200 && ((ExecuteTransactionRes)responseParameter).ProcessingCode == ProcessingCodeConstants.PC020000) || (((ExecuteTransactionRes)responseParameter).MessageTypeID == MessageTypeConstants.MT0200 && ((ExecuteTransactionRes)responseParameter).ProcessingCode == ProcessingCodeConstants.PC220000))))
                return ((ExecuteTransactionRes)responseParameter).AmountTrxn;
            else
                return ((ExecuteTransactionReq)requestParameter).AmountTrxn;
        }
        private void ThrowExceptionForInvalidRequest()
        {
            // The validationEx field is passed along with the invalid-request code.
            throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest, validationEx);
        }
        public List<InvoiceDisplayData> DisplayInfo { get; set; }
        private TokenizationAccount TokenizationAccount { get; set; }
        protected override bool CheckSystemMode => true;

        /// <summary>
        /// This does nothing until plainCardNo is populated, so FillPlainCardNoAndMaskedCardNo
        /// should run first.
        /// </summary>
        private void FillEncryptedCardNo()
        {
            if (!string.IsNullOrWhiteSpace(plainCardNo))
            {
                encryptedCardNo = RC5DataEncryption.EncryptData(plainCardNo);
            }
        }
        private void FillTxnEntryMode(ExecuteTransactionReq transaction, HostsCommunicator dstHost)
        {
            // A web request is always marked Fallback, whatever POSEntryMode holds.
            if (transaction.IsWebRequest)
            {
                TxnEntryMode = EntryMode.Fallback;
                return;
            }
            if (!string.IsNullOrWhiteSpace(transaction.POSEntryMode))
            {
                // The mode is left-padded to three digits and its first two are compared. For
                // example, "51" becomes "051", giving "05" and Chip, while "5" becomes "005",
                // giving "00", which matches nothing. Values longer than three characters are not
                // truncated, so "0511" still yields "05".
                if (transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "05")
                {
                    TxnEntryMode = EntryMode.Chip;
                    return;
                }
                if (transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "01")
                {
                    TxnEntryMode = EntryMode.ManualEntry;
                    return;
                }
                // An unmatched prefix leaves TxnEntryMode at its previous value.
                if (transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "02" || transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "80")
                {
                    TxnEntryMode = EntryMode.Swipe;
                }
            }
        }
        /// <summary>
        /// The checks run in order and the first match wins by returning early. Each pairs the
        /// host's message format with the processing code and, for most formats, a merchantChannel
        /// flag.
        /// </summary>
        private void FillTxnTypeId(ExecuteTransactionReq transaction, HostsCommunicator dstHost)
        {
            if (dstHost.MessageFormat == MessageFormat.MPGS && transaction.ProcessingCode == ProcessingCodeConstants.PC000000)

            {
                TxnTypeId = 37;
                return;
            }

            if (dstHost.MessageFormat == MessageFormat.MPGS && transaction.ProcessingCode == ProcessingCodeConstants.PC200000)

            {
                TxnTypeId = 38;
                return;
            }

            // A MotoFlag of "1" on an MPD host takes precedence over the auth-capture checks for
            // that format below.
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_MPD && !string.IsNullOrWhiteSpace(transaction.MotoFlag) && transaction.MotoFlag == "1") {
                TxnTypeId = 1001;
                return;
            }

            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_MPD && merchantChannel.IsAuthCapture && transaction.ProcessingCode == ProcessingCodeConstants.PC000000)
            {
                TxnTypeId = 23;
                return;
            }
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_MPD && merchantChannel.IsAuthCapture && transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
            {
                TxnTypeId = 25;
                return;
            }
           
            // For ISO8583_1987_MPGS, the auth-capture ids apply only when the one-shot flag is off
            // and the request is not a web request.
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_MPGS && merchantChannel.IsAuthCaptureMPGS && !merchantChannel.IsAuthCaptureOneShotMPGS && transaction.ProcessingCode == ProcessingCodeConstants.PC000000 && !transaction.IsWebRequest)
            {
                TxnTypeId = 23;
                return;
            }
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_MPGS && merchantChannel.IsAuthCaptureMPGS && !merchantChannel.IsAuthCaptureOneShotMPGS && transaction.ProcessingCode == ProcessingCodeConstants.PC020000 && !transaction.IsWebRequest)
            {
                TxnTypeId = 25;
                return;
            }
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_Cybersource && merchantChannel.IsAuthCaptureCyberSource && transaction.ProcessingCode == ProcessingCodeConstants.PC000000)
            {
                TxnTypeId = 23;
                return;
            }
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_Cybersource && merchantChannel.IsAuthCaptureCyberSource && transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
            {
                TxnTypeId = 25;
                return;
            }
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_EPG && merchantChannel.IsAuthCaptureEPG && transaction.ProcessingCode == ProcessingCodeConstants.PC000000)
            {
                TxnTypeId = 23;
                return;
            }
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987_EPG && merchantChannel.IsAuthCaptureEPG && transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
            {
                TxnTypeId = 25;
                return;
            }
            // This more specific case, which requires a TransactionNo, must stay ahead of the next
            // check. The next check has the same conditions without TransactionNo and would
            // otherwise catch these requests first.
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987 && merchantChannel.IsMeezaPreAuth && transaction.ProcessingCode == ProcessingCodeConstants.PC000000 && !string.IsNullOrWhiteSpace(transaction.TransactionNo))
            {
                TxnTypeId = 34;
                return;
            }
            if (dstHost.MessageFormat == MessageFormat.ISO8583_1987 && merchantChannel.IsMeezaPreAuth && transaction.ProcessingCode == ProcessingCodeConstants.PC000000)
            {
                TxnTypeId = 33;
                return;
            }
            // These two formats map processing code 200000 and 020000 to fixed ids. Any other code
            // falls through to the lookup.
            if (dstHost.MessageFormat == MessageFormat.MasterCard || dstHost.MessageFormat == MessageFormat.EPG)
            {
                if (transaction.ProcessingCode == ProcessingCodeConstants.PC200000)
                {
                    TxnTypeId = 2;
                    return;
                }
                if (transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
                {
                    TxnTypeId = 3;
                    return;
                }
            }
            // All other requests are handled here
            TxnTypeId = (int)CacheManager.Instance
                .WrapTransactionLookup(int.Parse(transaction.MessageTypeID), int.Parse(transaction.ProcessingCode), transaction.isOfflinePinValid.GetValueOrDefault(), string.IsNullOrEmpty(dstHost.MessageFormat.ToString()) ? null : dstHost.MessageFormat.ToString());
        }
        /// <summary>
        /// Copies the log id, host, merchant, terminal and flags onto the adapter, then fetches a
        /// fresh merchant channel for the transaction's merchant and assigns it to the adapter.
        /// </summary>
        private void FillAdapterData(ExecuteTransactionReq transaction, long communicationLogId, MessagesAdapter adapt, HostsCommunicator dstHost)
        {
            adapt.CommunicationLogId = communicationLogId;
            adapt.Host = dstHost;
            adapt.TransactionMerchant = transactionMerchant;
            adapt.TransactionTerminal = transactionTerminal;
            adapt.IsAutoBatch = isAutoBatch;
            adapt.IsWebRequest = transaction.IsWebRequest;
            adapt.TxnEntryMode = TxnEntryMode;
            FetchMerchantChannel FetchMerchantChannel = new FetchMerchantChannel();
            adapt.MerchantChannel = FetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq
            {
                Merchant = transactionMerchant
            });
            // The 3-D Secure amount rule runs only in the Production environment when the request
            // allows it. Otherwise Enforce3DSecure keeps whatever the fetched channel holds.
            if (Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString() && transaction.IsAllowEnforce3DSAmount)
            {
                // The positive-threshold test reads the merchantChannel field. The converted
                // threshold comes from the adapter's fetched channel, scaled by the currency's
                // decimal fraction, and 3-D Secure is enforced when the transaction amount reaches
                // it.
                if (merchantChannel.AmountEnforce3DS != null && merchantChannel.AmountEnforce3DS > 0)
                {
                    int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(transaction.CurrencyCodeTrxn));
                    adapt.MerchantChannel.Enforce3DSecure = (AmountConverter.ConvertToPiaster(adapt.MerchantChannel.AmountEnforce3DS, decimalFraction) <= Convert.ToDecimal(transaction.AmountTrxn));
                }
                else
                {
                    adapt.MerchantChannel.Enforce3DSecure = false;
                }
                // Requests for this host id always end with Enforce3DSecure false, overriding the
                // amount rule above.
                if (transaction.HostID == BenefitConstants.BenefitHostId) {
                    adapt.MerchantChannel.Enforce3DSecure = false;
                }
            }
            adapt.StoreId = dstHost.StoreId;
            adapt.RequestLanguage = RequestLanguage;
        }
        /// <summary>
        /// Existing values are kept, so calling this again does not overwrite a card number or mask
        /// that is already set.
        /// </summary>
        private void FillPlainCardNoAndMaskedCardNo(ExecuteTransactionReq transaction)
        {
            if (string.IsNullOrWhiteSpace(plainCardNo))
            {
                plainCardNo = transaction.PAN;
            }
            // With no PAN, the card number is taken from the track 2 data before the '='
            // separator, with a leading ';' removed. For example, ";1234=5678" yields "1234".
            if (string.IsNullOrWhiteSpace(plainCardNo) && !string.IsNullOrWhiteSpace(transaction.Track2Data))
            {
                plainCardNo = transaction.Track2Data.Split('=')[0].TrimStart(';');
            }
            // The mask is computed only once, and only when a card number was found.
            if (!string.IsNullOrWhiteSpace(plainCardNo) && string.IsNullOrWhiteSpace(maskedCardNo))
            {
                maskedCardNo = GlobalExtensions.MaskCard(plainCardNo);
            }
        }
    }
}
