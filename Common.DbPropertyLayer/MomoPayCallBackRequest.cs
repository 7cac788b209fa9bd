using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MomoPayCallBackRequest
    {
        public long Id { get; set; }
        public int CallBackStatus { get; set; }
        public int CallBackType { get; set; }
        public int HostRefId { get; set; }
        public Guid IdGuid { get; set; }
        public string MerchantReference { get; set; }
        public int MerchantRefId { get; set; }
        public string MobileNumber { get; set; }
        public string MomoPayApiPassword { get; set; }
        public string MomoPayApiUser { get; set; }
        public string MomoPaySubMerchantsData { get; set; }
        public string RequestStr { get; set; }
        public long TerminalNodeId { get; set; }
    }
}
