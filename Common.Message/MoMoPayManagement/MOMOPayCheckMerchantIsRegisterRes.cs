/*
 * Two independent flags, both false by default. A reply where neither was set reads as neither a
 * MoMo Pay merchant nor registered.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MOMOPayCheckMerchantIsRegisterRes : PayLinkResponseBase
    {
        public bool IsMoMoPayMerchant { get; set; }
        public bool IsRegistered { get; set; }
    }
}
