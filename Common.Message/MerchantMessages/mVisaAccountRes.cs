/*
 * Response with an account id, a merchant account id and the BankNotmVisaBin flag, which defaults
 * to false when unset.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class mVisaAccountRes : TransformResponseBase
    {
        public string AccountId { get; set; }
        public bool BankNotmVisaBin { get; set; }
        public string MerchantAccountId { get; set; }
    }
}
