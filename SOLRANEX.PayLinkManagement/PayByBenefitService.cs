/*
 * Runs a Benefit payment in two calls that share a track id. The first call has no PaymentId. It
 * checks that the bank, the merchant channel and the Benefit host allow Benefit, sends PaymentInit
 * through Send, and answers with Benefit's page URL, the PaymentId and a new track id. The second
 * call carries that PaymentId and track id. It first looks for a transaction already stored under
 * the track id; only where none exists does it send Inquiry. It then either stores a captured
 * payment through ExecuteTransaction or saves the result as a Benefit error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Benefit;
using Framework.Core;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A Benefit payment of a merchant that takes Benefit (its bank's and its own IsBenefit), through Benefit's payment gateway (the
    /// host BenefitConstants.BenefitHostId, of the format TXN_Benefit_API). Without a PaymentId it is started (PaymentInit: the
    /// amount in the currency's major unit and a new track id): the answer is Benefit's page for the payer and the track id, which
    /// CheckBenefitTxnStatus takes as ExtraInfo. With the PaymentId that the payer came back with, Benefit is asked for its result
    /// (Inquiry, for the same track id): a payment that Benefit captured is stored as ExecuteTransaction stores a Benefit payment
    /// (once), any other result is kept as the payment's Benefit error. The secure hash also covers the amount
    /// </summary>
    public class PayByBenefitService : PayLinkOperationBase<PayByBenefitReq, PayByBenefitRes>
    {
        /// <summary>
        /// Only a Result equal to this exact, case-sensitive string counts as paid; any other
        /// result, an empty one included, is kept as an error.
        /// </summary>
        private const string Captured = "CAPTURED";

        protected override Dictionary<string, string> GetSecureHashData(PayByBenefitReq requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn } };
        }

        protected override void CheckRequiredFields(PayByBenefitReq requestParameter)
        {
            // The amount is checked only when a payment starts: it must be a whole number above
            // zero, so "0", "-5" or "12.5" are refused, while a continuing call is not checked for
            // it.
            if (string.IsNullOrWhiteSpace(requestParameter.PaymentId) && (!long.TryParse(requestParameter.AmountTrxn, out long amount) || amount <= 0))
                errors.Add(MwServerConstants.AmountTrxn);
            // A continuing call needs the track id from the first answer; that id was made by
            // Guid.NewGuid().ToString(), which Guid.TryParse accepts.
            if (!string.IsNullOrWhiteSpace(requestParameter.PaymentId) && !Guid.TryParse(requestParameter.TrackId, out Guid trackId))
                errors.Add(nameof(requestParameter.TrackId));
        }

        protected override void ExecuteInternal(PayByBenefitReq requestParameter, PayByBenefitRes responseParameter)
        {
            var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(h => h.HostID == BenefitConstants.BenefitHostId);
            // All three must hold: the bank and the merchant channel must both allow Benefit and
            // the host must be in the loaded host list, else BenefitNotEnabled.
            if (!requestBankConfiguration.IsBenefit || !merchantChannel.IsBenefit || host == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.BenefitNotEnabled);
            }
            // The bank's default currency; the inquiry path below always converts Benefit's amount
            // with it, while a starting call may replace it with the request's currency.
            var currencyId = SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.Value)?.ParamValue;
            if (string.IsNullOrWhiteSpace(requestParameter.PaymentId))
            {
                currencyId = string.IsNullOrWhiteSpace(requestParameter.CurrencyCodeTrxn) ? currencyId : requestParameter.CurrencyCodeTrxn;
                var trackId = Guid.NewGuid().ToString();
                // The amount is formatted with three decimals and a dot whatever the culture, e.g.
                // 1.5 becomes "1.500"; both the response URL and the error URL point to the
                // caller's ResponseURL.
                var started = Send(host, new BenefitPaymentReq
                {
                    Action = "PaymentInit",
                    TranportalId = requestMerchant.MerchantId.ToString("0"),
                    Amount = AmountConverter.ConvertFromPiaster(decimal.Parse(requestParameter.AmountTrxn), CurrencyManagement.GetDecimalFraction(Convert.ToInt32(currencyId))).ToString("0.000", CultureInfo.InvariantCulture),
                    CurrencyCode = currencyId,
                    TrackId = trackId,
                    ResponseURL = requestParameter.ResponseURL,
                    ErrorURL = requestParameter.ResponseURL,
                    Udf1 = requestParameter.MerchantReference
                });
                // Without a PaymentId Benefit did not open the payment; its ErrorText, or its
                // Result where ErrorText is null, becomes the refusal.
                if (string.IsNullOrWhiteSpace(started.PaymentId))
                {
                    throw new SOLRANEXBusinessException(started.ErrorText ?? started.Result);
                }
                responseParameter.PaymentId = started.PaymentId;
                responseParameter.TrackId = trackId;
                // PaymentID is joined with "&" where the page already has a query and with "?"
                // otherwise, so the payer lands on the payment Benefit opened.
                responseParameter.PaymentPageUrl = started.PaymentPage + (started.PaymentPage.Contains("?") ? "&" : "?") + "PaymentID=" + started.PaymentId;
                responseParameter.Success = true;
                return;
            }

            responseParameter.PaymentId = requestParameter.PaymentId;
            responseParameter.TrackId = requestParameter.TrackId;
            // A payment already stored under this track id is answered from the database without
            // asking Benefit again, so a repeated return of the payer does not store it twice.
            var stored = TransactionDBHelper.GetTransactionByExtraInformation(requestParameter.TrackId);
            if (stored != null)
            {
                // A track id stored for another merchant is answered as not found rather than
                // exposing that payment.
                if (stored.MerchantRefId != requestMerchant.MerchantRefId)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
                }
                // A stored response code of Success answers paid; any other stored code answers
                // unpaid.
                Answer(responseParameter, stored.ID, stored.AuthCode, stored.ExternalReceiptNo, stored.ResponseCode == (int)TransactionResponseStatus.Success);
                return;
            }
            var result = Send(host, new BenefitPaymentReq
            {
                Action = "Inquiry", TranportalId = requestMerchant.MerchantId.ToString("0"), PaymentId = requestParameter.PaymentId, TrackId = requestParameter.TrackId
            });
            // Benefit's answer must name the same track id, so an inquiry result cannot be matched
            // to another payment.
            if (result.TrackId != requestParameter.TrackId)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
            }
            if (result.Result != Captured)
            {
                // The failed result is saved under the track id with Benefit's error text or,
                // where there is none, its Result; no transaction is stored, so a later call with
                // this track id asks Benefit again.
                BenefitErrorDBHelper.SaveBenefitError(new BenefitError { Id = requestParameter.TrackId, PaymentId = requestParameter.PaymentId, Error = result.ErrorText ?? result.Result });
                Answer(responseParameter, 0, null, null, false);
                // Set after Answer, which leaves Message untouched, so the caller sees why Benefit
                // did not capture.
                responseParameter.Message = result.ErrorText ?? result.Result;
                return;
            }
            // Benefit reports the amount in the major unit with an invariant decimal point; it is
            // turned back into the minor unit of the bank's default currency before it is stored.
            var amount = AmountConverter.ConvertToPiaster(decimal.Parse(result.Amount, CultureInfo.InvariantCulture), CurrencyManagement.GetDecimalFraction(Convert.ToInt32(currencyId)));
            // Stored as an approved sale with the success action code, Benefit's auth code,
            // reference and transaction id, and the track id as ExtraInformation, which the lookup
            // above finds on the next call.
            var payment = new ExecuteTransaction { AllowAnonymous = true }.ExecuteOperation(new ExecuteTransactionReq
            {
                MessageTypeID = MessageTypeConstants.MT0200,
                ProcessingCode = ProcessingCodeConstants.PC000000,
                AmountTrxn = amount.ToString("0"),
                CurrencyCodeTrxn = currencyId,
                CardAcceptorIDcode = requestMerchant.MerchantId.ToString("0"),
                CardAcceptorTerminalID = requestTerminal.TerminalId.ToString("0"),
                HostID = BenefitConstants.BenefitHostId,
                HostName = host.Name,
                DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss"),
                ActionCode = MiGSConstants.SuccessActionCode,
                ApprovalCode = result.AuthCode,
                BenefitPaymentId = requestParameter.PaymentId,
                ExtraInformation = requestParameter.TrackId,
                TransactionNo = result.Ref,
                RetrievalRefNr = result.TranId,
                MerchantReference = requestParameter.MerchantReference,
                IsWebRequest = true
            });
            // A null answer or a system reference of zero or below means nothing was stored; this
            // is raised as a system error, not a refusal.
            if (payment == null || payment.SystemReference <= 0)
            {
                throw new SOLRANEXSystemException(payment?.MWMessage ?? MwServerConstants.ServerConnectionError);
            }
            Answer(responseParameter, payment.SystemReference, result.AuthCode, result.Ref, true);
        }

        private BenefitPaymentRes Send(HostsCommunicator host, BenefitPaymentReq request)
        {
            // ExternalRequest and ExternalResponse are set before the result is checked, so they
            // hold the exchange even when the call then fails.
            ExternalRequest = JsonConvert.SerializeObject(request);
            var answer = host.SendMessage(request, null) as SharedRes;
            ExternalResponse = answer?.ResponseStr;
            // An empty or whitespace response is treated like no answer and ends in
            // ServerConnectionError.
            var result = string.IsNullOrWhiteSpace(answer?.ResponseStr) ? null : JsonConvert.DeserializeObject<BenefitPaymentRes>(answer.ResponseStr);
            if (result == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            return result;
        }

        private static void Answer(PayByBenefitRes responseParameter, long systemReference, string authCode, string reference, bool paid)
        {
            responseParameter.SystemReference = systemReference;
            responseParameter.AuthCode = authCode;
            responseParameter.NetworkReference = reference;
            responseParameter.IsPaid = paid;
            responseParameter.Success = paid;
        }
    }
}
