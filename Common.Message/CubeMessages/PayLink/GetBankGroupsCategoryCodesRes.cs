/*
 * Lists bank groups as BankGroupCategoryCodes entries, with their category codes.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class GetBankGroupsCategoryCodesRes : PayLinkResponseBase
    {
        public List<BankGroupCategoryCodes> Groups { get; set; }
    }
}
