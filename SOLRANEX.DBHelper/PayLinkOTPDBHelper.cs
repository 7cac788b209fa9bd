using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class PayLinkOTPDBHelper
    {
        /// <summary>
        /// Keeps a new OTP (as its hash) for the merchant's terminal, the amount and the mobile, valid for the minutes given
        /// </summary>
        public static PayLinkOTP SavePayLinkOTP(int purpose, int merchantRefId, int terminalNodeId, string mobile, long amount, string otp, int validMinutes)
        {
            var row = new PayLinkOTP
            {
                Purpose = purpose, MerchantRefId = merchantRefId, TerminalNodeId = terminalNodeId, Mobile = mobile, Amount = amount,
                OTPHash = Hash(otp), CreationDate = DateTime.Now, ExpiryDate = DateTime.Now.AddMinutes(validMinutes)
            };
            row.Id = DataAccess.Insert(row, "Id");
            return row;
        }

        /// <summary>
        /// Uses the OTP of the terminal and amount (once): false where it is not the last one sent, was used or expired
        /// </summary>
        public static bool UsePayLinkOTP(int purpose, int terminalNodeId, long amount, string otp)
        {
            return DataAccess.Execute("UPDATE \"PayLinkOTP\" SET \"IsUsed\" = true WHERE \"Id\" = (SELECT \"Id\" FROM \"PayLinkOTP\" WHERE \"Purpose\" = @purpose " +
                "AND \"TerminalNodeId\" = @terminalNodeId AND \"Amount\" = @amount ORDER BY \"Id\" DESC LIMIT 1) AND NOT \"IsUsed\" AND \"ExpiryDate\" > now() AND \"OTPHash\" = @hash",
                new { purpose, terminalNodeId, amount, hash = Hash(otp ?? string.Empty) }) == 1;
        }

        private static string Hash(string otp)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(otp)).Select(b => b.ToString("x2")));
            }
        }
    }
}
