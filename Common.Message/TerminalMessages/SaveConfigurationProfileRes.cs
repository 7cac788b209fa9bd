/*
 * Returns the ConfigurationContent string and a SerialNumber, the same pair of fields
 * DeployTerminalRes also carries.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SaveConfigurationProfileRes : TransformResponseBase
    {
        public string ConfigurationContent { get; set; }
        public string SerialNumber { get; set; }
    }
}
