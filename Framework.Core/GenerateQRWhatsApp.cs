/*
 * Generates a payment QR for a merchant found by mobile number, with anonymous access allowed, and
 * returns the QR as a base64 image. ValidateRequest checks the amount and mobile number.
 * BeforeExecute resolves the merchant and its digital QR terminal and writes their ids into the
 * request. CallPWMSHost reads those ids, runs GenerateQRService in process and renders the
 * returned QR payload. A failed QR generation is reported through Success false rather than an
 * exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Transactions;
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.Interchange;
using Common.Message.CubeMessages.PayLink;
using Common.Message.ServerMessages;
using Framework.Core;
using Framework.Core.Exceptions;
using Framework.Core.PayLink;
using Framework.Definitions;
using Framework.Definitions.Exceptions;
using Framework.Interfaces;
using Framework.Manager;
using MeezaDigitalIntegrationAdapter.QRParser;
using Newtonsoft.Json;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Utilities;

namespace Framework.Core
{
    /// <summary>
    /// Binds the generic operation to its concrete request and response types.
    /// </summary>
    public class GenerateQRWhatsApp : GenerateQRWhatsApp<GenerateQRWhatsAppReq, GenerateQRWhatsAppRes>
    {
    }
    public class GenerateQRWhatsApp<T, R> : PayLinkOperationBase<T, R> where T : GenerateQRWhatsAppReq, new() where R : GenerateQRWhatsAppRes, new()
    {
        public override bool AllowAnonymous => true;
        protected override void ValidateRequest(T requestParameter)
        {
            // A null request stops at once, before any field check.
            if (requestParameter == null)
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

            if (requestParameter.Amount <= 0)
                errors.Add(MwServerConstants.InvalidAmount);
            if (string.IsNullOrWhiteSpace(requestParameter.MobileNumber))
                errors.Add(MwServerConstants.InvalidMobileNumber);

            // Messages are collected so one exception lists every problem: with both checks
            // failing the builder holds ",A,B" and Trim(',') leaves "A,B".
            if (errors.Any())
            {
                StringBuilder message = new StringBuilder();

                foreach (string error in errors)
                {
                    message.Append("," + error);
                }
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, message.ToString().Trim(',')));
            }
        }
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // When several merchants share the mobile number, only the first one returned is used.
            Merchant merchant = MerchantDBHelper.GetMerchantByMobile(requestParameter.MobileNumber).FirstOrDefault();
            if (merchant == null)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMobileNumber);

            Terminal terminal = TerminalDBHelper.GetMerchantDigitalQRTerminal(merchant.MerchantRefId);
            // A missing QR terminal is reported with the same mobile number error as a missing
            // merchant.
            if (terminal == null)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMobileNumber);

            // CallPWMSHost reads these two ids when it builds the QR request.
            requestParameter.MerchantId = merchant.MerchantId.ToString();
            requestParameter.TerminalId = terminal.TerminalId.ToString();
        }
        protected override void CallPWMSHost(T requestParameter, R responseParameter)
        {
            int decimalFraction = CurrencyManagement.GetDecimalFraction(requestParameter.CurrencyId);
            decimal amount = requestParameter.Amount;
            GenerateQRService cs = new GenerateQRService();
            cs.AllowAnonymous = true;
            // The local timestamp format has 20 digits: 14 for date and time plus six
            // fractional-second digits.
            Common.Message.CubeMessages.PayLink.GenerateQRReq generateQRReq = new Common.Message.CubeMessages.PayLink.GenerateQRReq()
            {
                Amount = AmountConverter.ConvertFromPiaster(amount, decimalFraction),
                MerchantId = requestParameter.MerchantId,
                TerminalId = requestParameter.TerminalId,
                MerchantReference = requestParameter.MerchantReference,
                DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmssffffff"),
                mVisaQR = false,
                TahweelQR = true
            };

            Common.Message.CubeMessages.PayLink.GenerateQRRes res = cs.ExecuteOperation(generateQRReq);

            // A failed generation returns Success false and leaves every other response field
            // unfilled.
            if (!res.Success)
            {
                responseParameter.Success = false;
                return;
            }
            // The stored QR order must exist and carry a PWMSTxnId; its Validity is copied into
            // the response below.
            var qrorder = QROrderDBHelper.GetQROrder(res.TxnId);
            if (qrorder == null || !qrorder.PWMSTxnId.HasValue)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTxnId);

            var codeDescriptor = CodeDescriptor.Init(res.ISOQR);
            // If the payload cannot be initialised or encoded, QRImage stays unset but the
            // response still reports success.
            if (codeDescriptor != null && codeDescriptor.TryEncode())
            {
                MemoryStream rendered = new MemoryStream();
                codeDescriptor.Render(rendered);
                responseParameter.QRImage = Convert.ToBase64String(rendered.ToArray());
            }

            responseParameter.Success = true;
            responseParameter.Message = res.Message;
            responseParameter.MName = res.MName;
            responseParameter.Validity = qrorder.Validity.ToString();
            // TxnId and SystemReference both receive the transaction id returned by the QR
            // service.
            responseParameter.TxnId = responseParameter.SystemReference = res.TxnId;
        }
    }
}
