using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// Reads the BASE24 tokens of an mVisa message's field 63
    /// </summary>
    public static class TokenParser
    {
        /// <summary>
        /// The tokens of the field: after the header ("& " with the token count and the total length, five digits each)
        /// each token is "! ", its two-character id, its data length in five digits, a space and its data
        /// </summary>
        public static List<Token> GetAllTokens(string field63)
        {
            var tokens = new List<Token>();
            if (string.IsNullOrEmpty(field63))
            {
                return tokens;
            }
            var position = field63.StartsWith("& ") ? 12 : 0;
            while (position + 10 <= field63.Length && field63.Substring(position, 2) == "! ")
            {
                int length;
                if (!int.TryParse(field63.Substring(position + 4, 5), out length) || position + 10 + length > field63.Length)
                {
                    break;
                }
                tokens.Add(new Token { Id = field63.Substring(position + 2, 2), Data = field63.Substring(position + 10, length) });
                position += 10 + length;
            }
            return tokens;
        }

        /// <summary>
        /// The sender of a person-to-person payment (token P2): the card number in its first 19 characters, the name after it; null without the token
        /// </summary>
        public static P2PTokenData GetP2PTokenData(List<Token> base24Tokens)
        {
            return SenderData(base24Tokens, "P2");
        }

        /// <summary>
        /// The sender of a QR payment (token Q2), laid out as the P2 token; null without the token
        /// </summary>
        public static P2PTokenData GetQ2TokenData(List<Token> base24Tokens)
        {
            return SenderData(base24Tokens, "Q2");
        }

        /// <summary>
        /// The VisaNet switch token (VN): its data is the account identification; null without the token
        /// </summary>
        public static VisaNetSwitchTokenData GetVisaNetSwitchTokenData(List<Token> base24Tokens)
        {
            var token = base24Tokens?.FirstOrDefault(t => t.Id == "VN");
            return token == null ? null : new VisaNetSwitchTokenData { ACCT_ID1 = token.Data.Trim() };
        }

        private static P2PTokenData SenderData(List<Token> base24Tokens, string id)
        {
            var token = base24Tokens?.FirstOrDefault(t => t.Id == id);
            if (token == null)
            {
                return null;
            }
            var data = token.Data.PadRight(19);
            return new P2PTokenData { CardNumber = data.Substring(0, 19).Trim(), Name = data.Substring(19).Trim() };
        }
    }
}
