/*
 * Returns one SystemPrefrence in Prefrence, the same type SaveSysPrefrenceReq sends for saving.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.SysPrefrencesMessages
{
    public class FetchSysPrefrenceRes : TransformResponseBase
    {
        public SystemPrefrence Prefrence { get; set; }
    }
}
