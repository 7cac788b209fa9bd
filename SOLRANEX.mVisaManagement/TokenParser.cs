using System;
using System.Collections.Generic;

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

        public static P2PTokenData GetP2PTokenData(List<Token> base24Tokens)
        {
            throw new NotImplementedException(); // GAP
        }

        public static P2PTokenData GetQ2TokenData(List<Token> base24Tokens)
        {
            throw new NotImplementedException(); // GAP
        }

        public static VisaNetSwitchTokenData GetVisaNetSwitchTokenData(List<Token> base24Tokens)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
