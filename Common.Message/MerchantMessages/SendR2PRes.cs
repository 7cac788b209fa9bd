/*
 * Response returning the MoMoPayR2PRef string for a sent R2P, null when unset.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SendR2PRes : TransformResponseBase
    {
        public string MoMoPayR2PRef { get; set; }
    }
}
