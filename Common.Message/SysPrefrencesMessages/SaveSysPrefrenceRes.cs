/*
 * Returns the long SysPrefrenceId of the saved preference, zero if the sender leaves it unset.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.SysPrefrencesMessages
{
    public class SaveSysPrefrenceRes : TransformResponseBase
    {
        public long SysPrefrenceId { get; set; }
    }
}
