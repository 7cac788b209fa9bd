/*
 * Asks to build configuration profile ConfigProfileId; BankId here is a nullable int, unlike the
 * long BankId in the other messages here, and IsTerminal is a plain flag.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class BuildConfigurationProfileReq : TransformRequestBase
    {
        public int? BankId { get; set; }
        public int ConfigProfileId { get; set; }
        public bool IsTerminal { get; set; }
    }
}
