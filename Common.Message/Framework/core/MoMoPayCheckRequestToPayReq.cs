/*
 * Request to check a MomoPay request to pay: its Guid Id, host, master merchant and master
 * terminal, merchant reference, mobile number, MomoPay API user and password, and the
 * sub-merchants' data serialized into one string.
 */
using System;
using Framework.Definitions;

namespace Common.Message.Framework.core
{
    public class MoMoPayCheckRequestToPayReq : RequestBase
    {
        public int HostId { get; set; }
        public Guid Id { get; set; }
        public int? MasterMerchantRefId { get; set; }
        public int? MasterTerminalNodeId { get; set; }
        public string MerchantReference { get; set; }
        public string MobileNumber { get; set; }
        public string MomoPayApiPassword { get; set; }
        public string MomoPayApiUser { get; set; }
        public string MomoPaySubMerchantsDataStr { get; set; }
    }
}
