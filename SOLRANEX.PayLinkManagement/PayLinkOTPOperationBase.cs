using System;
using System.Security.Cryptography;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A pay-link operation that sends an OTP for an amount of the request's terminal (PayLinkOTP, valid for the parameter
    /// PayLinkOTPValidityMinutes, 5 where it is not set) by SMS (the OTP SMS template, OTPSMSMessageTemplate, where it is set)
    /// </summary>
    public abstract class PayLinkOTPOperationBase<T, R> : PayLinkOperationBase<T, R>
        where T : PayLinkRequestBase, new()
        where R : PayLinkResponseBase, new()
    {
        /// <summary>
        /// One generator serves all requests, and every draw is taken under its lock.
        /// </summary>
        private static readonly RandomNumberGenerator Codes = RandomNumberGenerator.Create();

        /// <summary>
        /// Sends a new OTP for the amount to the mobile and answers until when it holds (yyMMddHHmmss)
        /// </summary>
        protected string SendOTP(PayLinkOTPPurpose purpose, string mobile, long amount)
        {
            if (string.IsNullOrWhiteSpace(mobile))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMobileNumber);
            }
            if (amount <= 0)
            {
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, MwServerConstants.AmountTrxn));
            }
            int minutes;
            // A value that is missing, unreadable, 0 or negative gives 5 minutes.
            if (!int.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PayLinkOTPValidityMinutes), out minutes) || minutes <= 0)
            {
                minutes = 5;
            }
            string otp;
            lock (Codes)
            {
                var bytes = new byte[4];
                uint value;
                // 4294000000 is the largest multiple of 1000000 not above 2^32 (4294967296).
                // Drawing again at or above it keeps value % 1000000 even over all six-digit
                // codes, and a redraw comes about 2 times in 10000.
                do
                {
                    Codes.GetBytes(bytes);
                    value = BitConverter.ToUInt32(bytes, 0);
                }
                while (value >= 4294000000u);
                // D6 pads the code: 7 gives 000007.
                otp = (value % 1000000).ToString("D6");
            }
            // The code is stored before the SMS goes out. The stored row's expiry is what this
            // method answers.
            var row = PayLinkOTPDBHelper.SavePayLinkOTP((int)purpose, requestMerchant.MerchantRefId, requestTerminal.NodeId, mobile, amount, otp, minutes);
            var template = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPSMSMessageTemplate, requestMerchant.BankId);
            // A template without {0} would drop the code, so the default text is used instead.
            var text = string.IsNullOrWhiteSpace(template) || !template.Contains("{0}") ? "Your verification code is " + otp : string.Format(template, otp);
            // The last argument is the same text with the code replaced by six asterisks.
            SendSms(mobile, text, requestMerchant.BankId, null, text.Replace(otp, "******"));
            return row.ExpiryDate.ToString("yyMMddHHmmss");
        }

        protected static string Masked(string mobile)
        {
            // Only the last four characters are kept: 1234567890 gives ******7890. Four or fewer
            // come back unchanged.
            return mobile.Length <= 4 ? mobile : new string('*', mobile.Length - 4) + mobile.Substring(mobile.Length - 4);
        }
    }
}
