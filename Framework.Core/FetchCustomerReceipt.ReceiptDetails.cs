/*
 * Builds the printable receipts for a stored transaction found by LogRefId: always a customer
 * receipt, plus a merchant copy when the request asks for one and merchant text exists. An unknown
 * id gets a not-found message and an empty receipt list rather than an exception. The override has
 * no try/catch, so failures from the database lookup reach the caller.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;

namespace Framework.Core
{
    /// <summary>
    /// Closed form over the standard request and response types, for callers that need no derived
    /// message types.
    /// </summary>
    public class FetchCustomerReceipt : FetchCustomerReceipt<FetchCustomerReceiptReq, FetchCustomerReceiptRes> { }

    /// <summary>  
    /// Represents FetchCustomerReceipt define methods, properties, Input Params & Output results
    /// </summary>  
    public class FetchCustomerReceipt<T, R> : CoreOperationBase<T, R>
        where T : FetchCustomerReceiptReq, new()
        where R : FetchCustomerReceiptRes, new()
    {
        /// <summary>  
        /// Executes ExecuteOperation to fetch the receipts of a transaction
        /// </summary>  
        /// <param name="request">Holds reference to the Input params required to fetch the receipts</param>
        /// <returns>Returns the receipt details of the transaction</returns>
        public override R ExecuteOperation(T request)
        {
            R response = new R();
            List<ExceptionDetails> exceptionDetails = new List<ExceptionDetails>();
            // Created before the lookup, so even the not-found response carries an empty list, not
            // null.
            response.CustomerReceiptDetails = new List<CustomerReceiptDetails>();

            var existingNvpDetails = TransactionDBHelper.GetTransaction(request.LogRefId);

            if (existingNvpDetails == null)
            {
                // The same constant fills both Message and MessageList, as the success path does
                // below, so either field can be read.
                response.Message = MwServerConstants.TransactionNotFound;
                response.MessageList = new List<string> { MwServerConstants.TransactionNotFound };

                return response;
            }

            if (existingNvpDetails != null)
            {
                // The customer receipt always comes first in the list. A null ApprovedOn becomes
                // DateTime.MinValue and prints as 01/01/0001 00:00:00. The '/' and ':' in the
                // format are culture separators, so the output follows the thread's current
                // culture.
                response.CustomerReceiptDetails.Add(new CustomerReceiptDetails
                {
                    ReceiptType = "CUST",
                    CardHolderName = existingNvpDetails.CardHolderName,
                    CardType = existingNvpDetails.CardTypeName,
                    DateTime = existingNvpDetails.ApprovedOn.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm:ss"),
                    Invoice = existingNvpDetails.InvoiceNumber,
                    Rrn = existingNvpDetails.RRN,
                    Stan = existingNvpDetails.STAN,
                    TerminalId = existingNvpDetails.TerminalIdString,
                    TransactionType = existingNvpDetails.TxnTypeName,
                    Message = existingNvpDetails.CustomerReceiptText,
                    SchemeLabel = existingNvpDetails.CardReferenceNumber,
                    AuthCode = existingNvpDetails.AuthCode,
                    MaskedCardNumber = existingNvpDetails.MaskedCardNumber,
                    Amount = existingNvpDetails.Amount,
                    TransactionId = existingNvpDetails.ID.ToString()
                });

                // Both text checks run only when the flag is Y, and the null check on
                // MerchantReceiptText comes before the Trim call, so a null text never reaches
                // Trim.
                if ((request.IsMerchantCopyRequired == YesOrNoAnswer.Y)&& !string.IsNullOrWhiteSpace(existingNvpDetails.MerchantReceiptText) && !string.IsNullOrWhiteSpace(existingNvpDetails.MerchantReceiptText.Trim()))
                {
                    // Uses the same fields as the customer receipt except Message, which is taken
                    // from the merchant text, and ReceiptType, so the two entries differ only
                    // there.
                    response.CustomerReceiptDetails.Add(new CustomerReceiptDetails
                    {
                        CardHolderName = existingNvpDetails.CardHolderName,
                        CardType = existingNvpDetails.CardTypeName,
                        DateTime = existingNvpDetails.ApprovedOn.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm:ss"),
                        Invoice = existingNvpDetails.InvoiceNumber,
                        Rrn = existingNvpDetails.RRN,
                        Stan = existingNvpDetails.STAN,
                        TerminalId = existingNvpDetails.TerminalIdString,
                        TransactionType = existingNvpDetails.TxnTypeName,
                        Message = existingNvpDetails.MerchantReceiptText,
                        ReceiptType = "MERHCT",
                        SchemeLabel = existingNvpDetails.CardReferenceNumber,
                        AuthCode = existingNvpDetails.AuthCode,
                        MaskedCardNumber = existingNvpDetails.MaskedCardNumber,
                        Amount = existingNvpDetails.Amount,
                        TransactionId = existingNvpDetails.ID.ToString()
                    });
                }
            }

            // Reached only when the transaction was found, with one or two receipts in the list.
            response.Message = MwServerConstants.SuccessMessage;
            response.MessageList = new List<string> { MwServerConstants.SuccessMessage };
            return response;
        }
    }
}
