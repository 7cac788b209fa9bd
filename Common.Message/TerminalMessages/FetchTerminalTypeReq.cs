/*
 * Fetches terminal type Id; the nullable InvetoryAllowed stays null when the caller does not set
 * it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchTerminalTypeReq : TransformRequestBase
    {
        public int Id { get; set; }
        public bool? InvetoryAllowed { get; set; }
    }
}
