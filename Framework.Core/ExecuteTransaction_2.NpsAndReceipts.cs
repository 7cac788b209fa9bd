/*
 * Fills the NPS-specific fields of a transaction request, validates the MOTO flag and the NPS link
 * state, and emails receipts. FillDataForNPS reads the merchantChannel, transactionMerchant and
 * transactionTerminal fields and dereferences them, so they must be set before it runs. The two
 * receipt senders share one path: fetch the receipt by token through FetchCustomerReceipt, turn
 * its Base64 image into a .jpg attachment, build subject and body, then hand off to
 * SendEmailAsync. Neither sender rethrows. Their exceptions go into ListExceptionDetails, so a
 * failed receipt does not fail the transaction.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.CubeMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLRANEX.Adapters;
using Hangfire;
using Common.Message.BankNotificationManagement;

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
        where T : ExecuteTransactionReq, new()
        where R : ExecuteTransactionRes, new()
    {
        private void FillDataForNPS(ExecuteTransactionReq transaction, long? bankId)
        {
            // A single-message channel gets MT0200 and any other channel gets MT0100.
            transaction.MessageTypeID = merchantChannel.IsSingleMessageForMeeza ? MessageTypeConstants.MT0200 : MessageTypeConstants.MT0100;

            // A single-message channel with a non-blank acquirer terminal id sends that id. In
            // every other case the numeric TerminalId is sent, formatted with the "0" pattern,
            // which adds no group separators or decimals.
            transaction.AcquirerTerminalId = (merchantChannel.IsSingleMessageForMeeza && !string.IsNullOrWhiteSpace(transactionTerminal.AcquirerTerminalId)) ?
                transactionTerminal.AcquirerTerminalId : transactionTerminal.TerminalId.ToString("0");

            // State and country stay empty when the merchant has no id or the id is not in the
            // cache, so the fixed-width field below is still built.
            var stateName = string.Empty;
            if (transactionMerchant.StateId.HasValue)
            {
                var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == transactionMerchant.StateId.GetValueOrDefault());
                if (state != null)
                {
                    stateName = state.Name;
                }
            }
            var countryIso = string.Empty;
            if (transactionMerchant.CountryId.HasValue)
            {
                var country = CacheManager.Instance.CountryList.FirstOrDefault(s => s.Id == transactionMerchant.CountryId.GetValueOrDefault());
                if (country != null)
                {
                    countryIso = country.Iso;
                }
            }

            // The widths 22, 13, 3 and 2 add up to a 40-character field: name, state, three
            // blanks, country ISO. For example, "Cafe", "Cairo" and "EG" give "Cafe" plus 18
            // spaces, "Cairo" plus 8 spaces, 3 spaces, then "EG".
            var merchantNameContent = $"{Convert.ToString(transactionMerchant.MerchantName).PadRightExact(22, ' ')}"
                + $"{Convert.ToString(stateName).PadRightExact(13, ' ')}"
                + $"{string.Empty.PadRightExact(3, ' ')}"
                + $"{Convert.ToString(countryIso).PadRightExact(2, ' ')}";

            transaction.MerchantName = merchantNameContent;

            transaction.AcquiringInstID = transactionMerchant.AcquirerId;
            // A missing category code or bank id becomes "0", not an empty string.
            transaction.MerchantType = transactionMerchant.CategoryCodeId.GetValueOrDefault().ToString();
            transaction.BankId = transactionMerchant.BankId.GetValueOrDefault().ToString();

            // A null bankId is looked up as bank 0. If no configuration is found, NPSAcquirerCode
            // keeps whatever value it already had.
            var bankConfig = CacheManager.Instance.GetBankConfiguration(bankId.GetValueOrDefault());
            if (bankConfig != null)
            {
                // Web requests use the e-commerce acquirer code; all other requests use the POS
                // code.
                transaction.NPSAcquirerCode = transaction.IsWebRequest ? bankConfig.NPSECommerceAcquirerCode : bankConfig.NPSPOSAcquirerCode;
            }
        }

        private static void CheckMotoFlag(ExecuteTransactionReq transaction)
        {
            // A blank MOTO flag is accepted without checks.
            if (!string.IsNullOrWhiteSpace(transaction.MotoFlag))
            {
                int motoflag = -1;
                // int.TryParse writes 0 when it fails, so text that is not an integer passes as 0.
                // Only integers outside 0 to 4, such as "5" or "-1", reach the throw.
                int.TryParse(transaction.MotoFlag, out motoflag);
                if (motoflag < 0 || motoflag > 4)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidMotoFlag);
                }
            }
        }

        private static void CheckNPSConnectionStatus()
        {
            // Logoff is checked first, so a logged-off link reports IssuerInoperative rather than
            // NPSNotConnect.
            if (NPSCommunicator.Instance.IsLogoff)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.IssuerInoperative);
            }
            // The link must be both connected and logged in; either one alone raises
            // NPSNotConnect.
            if (!NPSCommunicator.Instance.Isconnected || !NPSCommunicator.Instance.IsLoggedIn)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.NPSNotConnect);
            }
        }

        private void SendReceipt(T transaction, string receiptToken)
        {
            try
            {
                var fetchReceipt = new FetchCustomerReceipt();
                // The fetch runs with AllowAnonymous set, so it does not depend on a signed-in
                // caller.
                fetchReceipt.AllowAnonymous = true;
                var fetchReceiptReq = new Common.Message.TransactionMessages.FetchCustomerReceiptReq { ReceiptToken = receiptToken };
                var fetchReceiptRes = fetchReceipt.ExecuteOperation(fetchReceiptReq);
                if (fetchReceiptRes.Success == SuccessEnum.Success)
                {
                    var receiptDocument = new MailDocument();
                    var receipt = fetchReceiptRes.Receipt;
                    var receiptNo = fetchReceiptRes.ReceiptNo;
                    if (!string.IsNullOrWhiteSpace(receipt))
                    {
                        // The receipt arrives as Base64 and is decoded into an in-memory stream.
                        // When ReceiptNo is null the file is named "image.jpg". A blank receipt
                        // leaves the document without a file or name.
                        var filedata = new System.IO.MemoryStream(Convert.FromBase64String(receipt));
                        receiptDocument.FileName = string.Format("{0}.jpg", receiptNo ?? "image");
                        receiptDocument.File = filedata;
                    }

                    var mailSubject = $"{transactionMerchant.MerchantName} Transaction Receipt Number {receiptNo}";
                    // A bank template replaces the default subject and, below, the whole body.
                    if (fetchReceiptRes.BankHasTemplate)
                    {
                        mailSubject = fetchReceiptRes.MailSubject;
                    }

                    var mailBody = string.Empty;

                    if (!fetchReceiptRes.BankHasTemplate)
                    {
                        // Without a template, the body is a fixed line with the receipt number,
                        // followed by any MailBody the fetch returned.
                        mailBody = $"Attached is the Receipt number {receiptNo}<br/>";
                        if (!string.IsNullOrWhiteSpace(fetchReceiptRes.MailBody))
                        {
                            mailBody += fetchReceiptRes.MailBody;
                        }
                    }
                    else
                    {
                        mailBody = fetchReceiptRes.MailBody;
                    }

                    BankNotificationModel bankNotificationModel = null;

                    // Uses the class's bankId field. The notification model is built only when the
                    // bank's HostRefIdForNotification is above zero; otherwise null is passed on.
                    if (bankId.HasValue)
                    {
                        var bankConfig = CacheManager.Instance.GetBankConfiguration(bankId.GetValueOrDefault());

                        if (bankConfig != null && bankConfig.HostRefIdForNotification.GetValueOrDefault() > 0)
                        {
                            bankNotificationModel = new BankNotificationModel
                            {
                                MerchantId = transactionMerchant.MerchantId.ToString(),
                                TerminalId = transactionTerminal.TerminalId.ToString(),
                                Action = BankNotificationManagementConstants.SendReceipt,
                                MerchantName = transactionMerchant.MerchantName,
                                TransactionAmount = transaction.AmountTrxn,
                                ExternalReceiptNo = fetchReceiptRes?.ReceiptNo,
                                MerchantRefId = transactionMerchant?.MerchantRefId.ToString(),
                                TerminalNodeId = transactionTerminal.NodeId.ToString(),
                                TransactionId = fetchReceiptRes?.TransactionId.ToString(),
                                TransactionDateTime = fetchReceiptRes.TransactionDateTime,
                                CardHolderName = fetchReceiptRes.CardHolderName,
                                MaskCard = fetchReceiptRes.MaskCard
                            };
                        }
                    }

                    // The customer is mailed only when the request carries an email address. The
                    // attachment is sent only when there is no template. With a template, the
                    // receipt template key name is passed instead.
                    if (!string.IsNullOrWhiteSpace(transaction.email))
                    {
                        SendEmailAsync(transaction.email, mailSubject, mailBody, true, !fetchReceiptRes.BankHasTemplate ? new List<MailDocument>() { receiptDocument } : null, string.Empty, bankId, configKeyNameToUse: !fetchReceiptRes.BankHasTemplate ? null : BankPropertyColumnNameConstants.ReceiptEmailTemplateKeyName, bankNotificationModel: bankNotificationModel);
                    }

                    // In the Development environment, the same mail also goes to the terminal's
                    // email address.
                    if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Development.ToString())
                    {
                        SendEmailAsync(transactionTerminal.TerminalEmail, mailSubject, mailBody, true, !fetchReceiptRes.BankHasTemplate ? new List<MailDocument>() { receiptDocument } : null, string.Empty, bankId, configKeyNameToUse: !fetchReceiptRes.BankHasTemplate ? null : BankPropertyColumnNameConstants.ReceiptEmailTemplateKeyName, bankNotificationModel: bankNotificationModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including invalid Base64 or a failed fetch call, is recorded and
                // swallowed.
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }
        }

        private void SendReceiptToTerminal(T transaction, string receiptToken)
        {
            try
            {
                // Returns without doing anything when there is no terminal or it has no email
                // address.
                if (transactionTerminal != null && !string.IsNullOrWhiteSpace(transactionTerminal.TerminalEmail))
                {
                    var fetchReceipt = new FetchCustomerReceipt();
                    fetchReceipt.AllowAnonymous = true;
                    var fetchReceiptReq = new Common.Message.TransactionMessages.FetchCustomerReceiptReq { ReceiptToken = receiptToken };
                    var fetchReceiptRes = fetchReceipt.ExecuteOperation(fetchReceiptReq);
                    if (fetchReceiptRes.Success == SuccessEnum.Success)
                    {
                        var receiptDocument = new MailDocument();
                        var receipt = fetchReceiptRes.Receipt;
                        var receiptNo = fetchReceiptRes.ReceiptNo;
                        if (!string.IsNullOrWhiteSpace(receipt))
                        {
                            var filedata = new System.IO.MemoryStream(Convert.FromBase64String(receipt));
                            receiptDocument.FileName = string.Format("{0}.jpg", receiptNo ?? "image");
                            receiptDocument.File = filedata;
                        }

                        // This path never uses bank templates. The subject and body are always the
                        // defaults, and the attachment is always sent.
                        var mailSubject = $"{transactionMerchant.MerchantName} Transaction Receipt Number {receiptNo}";
                        var mailBody = $"Attached is the Receipt number {receiptNo}<br/>";

                        // Unlike SendReceipt, the notification model is always built here,
                        // whatever the bank configuration. CardHolderName is taken from the
                        // request, not from the fetched receipt.
                        var bankNotificationModel = new BankNotificationModel
                        {
                            MerchantId = transactionMerchant.MerchantId.ToString(),
                            TerminalId = transactionTerminal.TerminalId.ToString(),
                            Action = BankNotificationManagementConstants.SendReceipt,
                            MerchantName = transactionMerchant.MerchantName,
                            TransactionAmount = transaction.AmountTrxn,
                            ExternalReceiptNo = fetchReceiptRes?.ReceiptNo,
                            MerchantRefId = transactionMerchant.MerchantRefId.ToString(),
                            TerminalNodeId = transactionTerminal.NodeId.ToString(),
                            CardHolderName = transaction.CardHolderName,
                            MaskCard = fetchReceiptRes.MaskCard,
                            TransactionDateTime = fetchReceiptRes.TransactionDateTime,
                            TransactionId = fetchReceiptRes.TransactionId.ToString()
                        };

                        SendEmailAsync(transactionTerminal.TerminalEmail, mailSubject, mailBody, true, new List<MailDocument>() { receiptDocument }, string.Empty, bankId, null, true, bankNotificationModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are recorded rather than rethrown, the same as in SendReceipt.
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }
        }
    }
}
