/*
 * Callback request for a password reset, carrying the auth_req_id, a callback address, an FBToken,
 * a host, a Guid id and a mobile number.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement.CallBack
{
    public class GetMoMoPayResetPasswordReq : RequestBase
    {
        /// <summary>
        /// Snake-case name, matching the auth_req_id field of MoMoPayCallBackReq.
        /// </summary>
        public string auth_req_id { get; set; }
        public string CallBackURL { get; set; }
        public string FBToken { get; set; }
        public int HostId { get; set; }
        public Guid Id { get; set; }
        public string MobileNumber { get; set; }
    }
}
