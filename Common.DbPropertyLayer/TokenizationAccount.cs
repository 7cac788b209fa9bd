/*
 * Holds one tokenization account's keys and ids as strings, with TokenizationType as an int that
 * reads 0 when unset.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TokenizationAccount
    {
        public string ApiKey { get; set; }
        public int Id { get; set; }
        public string OperatorId { get; set; }
        public string SecretKey { get; set; }
        public string TokenId { get; set; }
        public int TokenizationType { get; set; }
    }
}
