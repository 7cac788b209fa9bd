/*
 * Returns the profile id with its parameters grouped per tab: each ConfTabModel pairs a
 * ParamtersUITab with its ConfTabItem values.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class BuildConfigurationProfileRes : TransformResponseBase
    {
        public int ConfigurationProfileId { get; set; }
        public List<ConfTabModel> TabParameterList { get; set; }
    }
}
