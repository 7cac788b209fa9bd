/*
 * Reports two independent flags, IsConnected and IsLoggedIn, both false if the sender never sets
 * them.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.SysPrefrencesMessages
{
    public class GetNPSLoggedinStatusRes : TransformResponseBase
    {
        public bool IsConnected { get; set; }
        public bool IsLoggedIn { get; set; }
    }
}
