/*
 * Emails a transaction's receipt. It checks the recipient address, fetches the receipt through
 * FetchCustomerReceipt, and goes on only when the transaction's response code is 0. The base64
 * receipt image is decoded into a JPEG attachment, which is sent only when the fetch supplies no
 * mail body of its own. A bank notification model goes with the email when the bank's
 * configuration names a notification host.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankNotificationManagement;
using Common.Message.TransactionMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.Utilities;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Framework.Core
{
    public class SendReceipt : SendReceipt<SendtransactionReceiptReq, SendtransactionReceiptRes>
    {

    }

    public class SendReceipt<T, R> : SOLRANEXOperationBase<T, R>
                     where T : SendtransactionReceiptReq, new()
                     where R : SendtransactionReceiptRes, new()
    {
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();
            Regex regex = new Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,})+)$");
            if (!regex.Match(requestParameter.EmailTo).Success)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidEmailTo);
            }
            var fetchCustomerReceipt = new FetchCustomerReceipt();
            fetchCustomerReceipt.AllowAnonymous = true;

            FetchCustomerReceiptReq fetchCustomerReceiptReq = null;
            fetchCustomerReceiptReq =  new FetchCustomerReceiptReq
                {
                    ExternalReceiptNo = requestParameter.ExternalReceiptNo,
                    TransactionId = requestParameter.TransactionId,
                    MerchantId = requestParameter.MerchantId,
                    MerchantRefId = requestParameter.MerchantRefId
                };

            var resp = fetchCustomerReceipt.ExecuteOperation(fetchCustomerReceiptReq);

            // Fetch errors are thrown only when an Errors list is present; a failed fetch without
            // one falls through to the response-code check.
            if (resp.Success != Definitions.SuccessEnum.Success && resp.Errors != null)
            {
                throw new SOLRANEXBusinessException(string.Join(",", resp.Errors.ToArray()));
            }

            // A missing or non-zero response code stops the send with a not-approved error.
            if (resp.ResponseCode == null || resp.ResponseCode != 0)
            {
                throw new SOLRANEXBusinessException("Transaction is not approved, Can't send transaction receipt.");
            }
            MailDocument mailDocument = new MailDocument();
            string base64String = resp.Receipt;
            string receiptNumber = resp.ReceiptNo;
            
            if (!string.IsNullOrWhiteSpace(base64String))
            {
                var stream = new MemoryStream(System.Convert.FromBase64String(base64String));
                // The attachment is named after the receipt number, for example "12345.jpg", or
                // "image.jpg" when there is none.
                mailDocument.FileName = $"{receiptNumber ?? "image"}.jpg";
                mailDocument.File = stream;

            }

            var mailSubject = $"{resp.MerchantName} Transaction Receipt Number {receiptNumber}";
            var embeddedAttachment = true;
            var mailBody = string.Empty;

            // A mail body from the fetch replaces the default text and turns off the embedded
            // attachment, so the decoded image is then not sent.
            if (!string.IsNullOrWhiteSpace(resp.MailBody))
            {
                mailBody += resp.MailBody;
                embeddedAttachment = false;
            }
            else
            {
                mailBody = $"Attached is the Receipt number {receiptNumber}<br/>";
            }
            BankNotificationModel bankNotificationModel = null;
            if (resp != null)
            {
                var bankConfiguration = CacheManager.Instance.GetBankConfiguration(resp.BankId);
                if (bankConfiguration != null)
                {
                    // The notification model is built only when the bank has a positive
                    // notification host reference; otherwise null is passed.
                    if (bankConfiguration.HostRefIdForNotification > 0)
                    {

                        bankNotificationModel = new BankNotificationModel()
                        {
                            MerchantId = resp.MerchantId,
                            TerminalId = resp.TerminalId.ToString("0"),
                            Action = BankNotificationManagementConstants.SendReceipt,
                            MerchantName = resp.MerchantName,
                            TransactionAmount = resp.TransTotalAmount.ToString(),
                            ExternalReceiptNo = resp.ReceiptNo,
                            MerchantRefId = resp.MerchantRefId,
                            TerminalNodeId = resp.TerminalNodeId.ToString(),
                            TransactionId = resp.TransactionId.ToString(),
                            CardHolderName = resp.CardHolderName,
                            MaskCard = resp.MaskCard,
                            TransactionDateTime = resp.TransactionDateTime
                        };
                    }
                }
            }


            
            // The attachment list is passed only when embedding is on, and the same flag is passed
            // as the embedding argument; the returned response is the fresh R with nothing set on
            // it here.
            SendEmailAsync(requestParameter.EmailTo, mailSubject, mailBody, true, embeddedAttachment? new List<MailDocument> { mailDocument } :null, string.Empty, resp.BankId, null, embeddedAttachment, bankNotificationModel);
            return response;
        }

    }
}
