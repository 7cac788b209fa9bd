/*
 * Sends a whole SystemPrefrence object to be saved, the same type FetchSysPrefrenceRes returns.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.SysPrefrencesMessages
{
    public class SaveSysPrefrenceReq : TransformRequestBase
    {
        public SystemPrefrence SystemPrefrence { get; set; }
    }
}
