/*
 * Sets either the maintenance-mode or the settlement-mode config value to the requested value, and
 * AllowAnonymous decides which one. Non-anonymous callers change maintenance mode, and anonymous
 * ones, such as the external subclass, change settlement mode. It first reads both current flags
 * and refuses to change one while the other is on. It then saves the changed parameter through
 * SaveConfParam.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.ConfParamaterMessages;
using Common.Message.SysPrefrencesMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.ConfParamaterManagement;

namespace SOLRANEX.SysPrefrenceManagement
{
    public class UpdateSystemMode : UpdateSystemMode<UpdateSystemModeReq, UpdateSystemModeRes>
    {
    }

    public class UpdateSystemMode<T, R> : TransformOperationBase<T, R>
        where T : UpdateSystemModeReq, new()
        where R : UpdateSystemModeRes, new()
    {
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }   

        protected override void Execute(T requestParameter, R responseParameter)
        {
            bool isMaintenanceMode = false;
            // The current flags default to false when a parameter is missing or unparsable;
            // settlement is read for the request's bank, maintenance globally.
            var maintenanceConf = SysConfigurationManager.GetMaintenanceMode();
            if (maintenanceConf != null)
            {
                bool.TryParse(maintenanceConf.ParamValue, out isMaintenanceMode);
            }

            bool isSettlementMode = false;
            var settlementConf = SysConfigurationManager.GetSettlementMode(requestParameter.BankId.GetValueOrDefault());
            if (settlementConf != null)
            {
                bool.TryParse(settlementConf.ParamValue, out isSettlementMode);
            }

            var save = new SaveConfParam { AllowAnonymous = true };
            var request = new SaveConfParamReq();
            if (AllowAnonymous == false)
            {

                // Maintenance mode cannot be changed while this bank is in settlement mode.
                if (isSettlementMode)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidUpdateMaintenanceMode);
                }

                if (maintenanceConf != null)
                {
                    // The value is stored as its ToString text, which GetSystemMode later parses
                    // with bool.TryParse.
                    maintenanceConf.ParamValue = requestParameter.SystemModeValue.ToString();
                }
                request = new SaveConfParamReq { ConfParameter = maintenanceConf };
            }
            else
            {
                // The mirror rule: settlement mode cannot be changed while maintenance mode is on.
                if (isMaintenanceMode)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidUpdateSettlementMode);
                }
                if (settlementConf != null)
                {
                    settlementConf.ParamValue = requestParameter.SystemModeValue.ToString();
                }
                request = new SaveConfParamReq { ConfParameter = settlementConf };
                
            }
            save.ExecuteOperation(request);

            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
