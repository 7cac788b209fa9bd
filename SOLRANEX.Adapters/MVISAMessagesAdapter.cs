/*
 * Maps mVisa messages between the transaction request and response objects and ISO 8583 field
 * maps. ConvertToExternalRequest builds a field dictionary from an ExecuteTransactionReq and
 * passes it to ToIsoRequest under the request's own message type. ConvertFromExternalResponse
 * copies a received IsoMessage's fields back onto an ExecuteTransactionRes. The two directions
 * mirror each other. Local date and time are split on the way out and joined on the way in.
 * FunctionCode goes out in the network management field or the acquiring institution field, but
 * comes back only from the network management field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common.Constants;
using Common.Message.CubeMessages;
using SOLRANEX.ISOEngine;
using Common.Message.IntegrationMessages;

namespace SOLRANEX.Adapters
{
    /// <summary>
    /// The mVisa host's ISO 8583 messages (on its connection, as IsoMessage writes them): a network message's function
    /// code is its field 70, a financial one's acquirer code its field 32; the local date and time are fields 13 and 12
    /// </summary>
    public class MVISAMessagesAdapter : MessagesAdapter
    {
        public void ConvertFromExternalResponse(IsoMessage isoMessage, ExecuteTransactionRes responseFromExternalResponse)
        {
            // Each field is read through a string cast, so a field holding a non-string value
            // throws InvalidCastException here.
            Func<ISOFields, string> field = f => (string)isoMessage.GetObjectValue(f);
            var response = responseFromExternalResponse;
            response.PAN = field(ISOFields.PAN);
            response.ProcessingCode = field(ISOFields.ProcessingCode);
            response.AmountTrxn = field(ISOFields.Amount);
            // The format carries no year, so the parsed value takes the current year, and 0229
            // fails in a non-leap year. On a missing or malformed value DateTime keeps whatever it
            // held before.
            if (DateTime.TryParseExact(field(ISOFields.TransmissionDateTime), "MMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime transmission))
            {
                response.DateTime = transmission;
            }
            response.SystemTraceNr = field(ISOFields.SystemsTraceAuditNumber);
            // Rebuilds the 10-character MMddHHmmss form that ConvertToExternalRequest splits, e.g.
            // "0315" + "142530" gives "0315142530". A null part joins as an empty string.
            response.DateTimeLocalTrxn = field(ISOFields.LocalDate) + field(ISOFields.LocalTime);
            response.MerchantType = field(ISOFields.MerchantType);
            response.POSEntryMode = field(ISOFields.POSEntryMode);
            response.POSCondCode = field(ISOFields.POSConditionCode);
            response.AcquirerCode = field(ISOFields.AcquiringInstitutionId);
            response.RetrievalRefNr = field(ISOFields.TraceNumber);
            response.ApprovalCode = field(ISOFields.AuthorizationCode);
            // One response code fills both ActionCode and TxnResponseCode.
            response.ActionCode = response.TxnResponseCode = field(ISOFields.ResponseCode);
            response.CardAcceptorTerminalID = field(ISOFields.TerminalId);
            response.MerchantName = field(ISOFields.MerchantNameLocation);
            response.CurrencyCode = field(ISOFields.CurrencyCode);
            response.B62 = field(ISOFields.PrivateData62);
            response.field63 = field(ISOFields.PrivateData63);
            // Only the network management field returns as FunctionCode. The acquiring institution
            // field, which the request side fills from FunctionCode on financial messages, comes
            // back as AcquirerCode instead.
            response.FunctionCode = field(ISOFields.NetworkManagementCode);
        }

        public override ExternalRequestBase ConvertToExternalRequest(ExecuteTransactionReq request, MessageFormat messageFormat)
        {
            // MessageTypeID must not be null, since StartsWith throws on null. Types such as 0800
            // count as network messages.
            var isNetwork = request.MessageTypeID.StartsWith("08");
            // Local date and time are sent only when this is exactly 10 characters (MMddHHmmss),
            // e.g. "0315142530" gives date "0315" and time "142530". Any other length leaves both
            // fields null.
            var localDateTime = request.DateTimeLocalTrxn ?? string.Empty;
            // The conditional key takes either the network management field or the acquiring
            // institution field, and neither appears elsewhere in the initializer, so the
            // dictionary never gets a duplicate key. Transmission time falls back to the current
            // UTC time, and the POS condition code falls back to MsgReasonCode.
            var fields = new Dictionary<ISOFields, string>
            {
                { ISOFields.PAN, request.PAN }, { ISOFields.ProcessingCode, request.ProcessingCode }, { ISOFields.Amount, request.AmountTrxn },
                { ISOFields.TransmissionDateTime, request.DatetimeTransmission ?? DateTime.UtcNow.ToString("MMddHHmmss") },
                { ISOFields.SystemsTraceAuditNumber, request.SystemTraceNr },
                { ISOFields.LocalDate, localDateTime.Length == 10 ? localDateTime.Substring(0, 4) : null },
                { ISOFields.LocalTime, localDateTime.Length == 10 ? localDateTime.Substring(4) : null },
                { ISOFields.MerchantType, request.MerchantType }, { ISOFields.POSEntryMode, request.POSEntryMode }, { ISOFields.POSConditionCode, request.POSCondCode ?? request.MsgReasonCode },
                { isNetwork ? ISOFields.NetworkManagementCode : ISOFields.AcquiringInstitutionId, request.FunctionCode },
                { ISOFields.TraceNumber, request.RetrievalRefNr }, { ISOFields.AuthorizationCode, request.ApprovalCode }, { ISOFields.ResponseCode, request.ActionCode },
                { ISOFields.TerminalId, request.CardAcceptorTerminalID }, { ISOFields.MerchantId, request.CardAcceptorIDcode }, { ISOFields.MerchantNameLocation, request.MerchantName },
                { ISOFields.CurrencyCode, request.CurrencyCodeTrxn }, { ISOFields.PrivateData60, request.B60 }, { ISOFields.PrivateData62, request.B62 },
                { ISOFields.PrivateData63, request.field63 },
            };
            // The message type is passed on unchanged, so the same MessageTypeID that chose the
            // function-code field also becomes the message's type.
            return ToIsoRequest(request.MessageTypeID, fields);
        }
    }
}
