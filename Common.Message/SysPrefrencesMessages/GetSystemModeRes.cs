/*
 * Returns three top-level flags plus BanksSettlementModes, a list of BankMode entries, each
 * carrying its own IsSettlementMode beside the top-level IsSettlementMode.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.SysPrefrencesMessages
{
    public class GetSystemModeRes : TransformResponseBase
    {
        public List<BankMode> BanksSettlementModes { get; set; }
        public bool IsMaintenanceMode { get; set; }
        public bool IsRunningTransaction { get; set; }
        public bool IsSettlementMode { get; set; }
    }
}
