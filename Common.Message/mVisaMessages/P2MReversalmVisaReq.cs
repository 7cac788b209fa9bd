/*
 * Request to reverse a P2M mVisa transaction, carried as its ISO message.
 */
using Framework.Definitions.Transform;
using SOLRANEX.ISOEngine;
using System;
using System.Collections.Generic;

namespace Common.Message.mVisaMessages
{
    public class P2MReversalmVisaReq : TransformRequestBase
    {
        public IsoMessage IsoMessage { get; set; }
    }
}
