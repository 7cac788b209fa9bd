/*
 * Answer of a P2M mVisa operation: the response message as raw bytes.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.mVisaMessages
{
    public class P2MmVisaRes : TransformResponseBase
    {
        public byte[] ResponseMessageBuffer { get; set; }
    }
}
