/*
 * Reports whether the system is in maintenance mode, whether a bank is in settlement mode, and
 * whether a transaction is running, either for the requested bank or globally when no bank is
 * given. The config values come by one of two routes. Windows-service callers read both flags
 * through SearchConfParam. Other callers read the settlement flag through SearchConfParam and the
 * maintenance flag from SysConfigurationManager, and can also ask for every bank's settlement
 * flag. Both flags start false and become true only when their config value parses as true.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.ConfParamaterMessages;
using Common.Message.SysPrefrencesMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.ConfParamaterManagement;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.SysPrefrenceManagement
{
    public class GetSystemMode : GetSystemMode<GetSystemModeReq, GetSystemModeRes>
    {
    }

    public class GetSystemMode<T, R> : TransformOperationBase<T, R>
        where T : GetSystemModeReq, new()
        where R : GetSystemModeRes, new()
    {
        /// <summary>
        /// Returns true, as every operation in these files does, so this query is exempt from the
        /// base class's maintenance-mode check.
        /// </summary>
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Both flags stay false when the config row is missing or its value does not parse,
            // because bool.TryParse writes false on failure.
            bool isMaintenanceMode = false;
            bool isSettlementMode = false;

                    ConfParameter maintenanceModeConf = null;
                    ConfParameter settlementModeConf = null;

                        if (requestParameter.IsWindowsServices == true)
                        {
                            var searchConfParamBus = new SearchConfParam { AllowAnonymous = true };
                            SearchConfParamReq request = null;
                            SearchConfParamRes response = null;

                            // DisplayLength = 1 asks for a single row, and only the first result
                            // is used; a null BankId becomes its default value.
                            request = new SearchConfParamReq { DisplayLength = 1, BankId = requestParameter.BankId.GetValueOrDefault(), ParamKey = ConfParameterConstants.IsSettlementMode };
                            response = searchConfParamBus.ExecuteOperation(request);
                            if (response != null && response.ConfParams != null && response.ConfParams.Any())
                            {
                                settlementModeConf = response.ConfParams.First();
                            }

                            // The same request object is reused, so only the key changes while the
                            // bank and page size carry over to the maintenance lookup.
                            request.ParamKey = ConfParameterConstants.MaintenanceMode;

                            response = searchConfParamBus.ExecuteOperation(request);
                            if (response != null && response.ConfParams != null && response.ConfParams.Any())
                            {
                                maintenanceModeConf = response.ConfParams.First();
                            }
                        }
                        else
                        {
                            if (requestParameter.GetAllBanksSettlementMode)
                            {
                                var bankModelist = new List<BankMode>();
                                var bankMode = new BankMode();
                                // The reload runs before the read so that the per-bank list comes
                                // from freshly loaded parameters.
                                SysConfigurationManager.ReloadAllConfParameters();
                                var settlementModeInDb = SysConfigurationManager.GetSettlementModeForAllBanks();

                                if (settlementModeInDb != null)
                                {
                                    foreach (var bank in settlementModeInDb)
                                    {
                                        bankMode.bankId = bank.BankId;
                                        // Any value other than a case-insensitive "false" counts
                                        // as on, so "False" gives false but "0" or "no" give true,
                                        // unlike the TryParse rule used for the single-bank flag.
                                        bankMode.IsSettlementMode = (bank.ParamValue.ToLower() == "false") ? false: true;
                                        bankMode.bankName = MWServer.Instance.BankFactory.BankList.FirstOrDefault(x => x.Id == bank.BankId).Name;
                                        bankModelist.Add(bankMode);
                                        // A fresh BankMode for each iteration keeps every list
                                        // entry a distinct object instead of all entries pointing
                                        // at one instance.
                                        bankMode = new BankMode();
                                    }

                                    responseParameter.BanksSettlementModes = bankModelist;
                                }
                            }

                            var settlementModeRes = new SearchConfParam { AllowAnonymous = true }.ExecuteOperation(new SearchConfParamReq { DisplayLength = 1, BankId = requestParameter.BankId.GetValueOrDefault(), ParamKey = ConfParameterConstants.IsSettlementMode });
                            if (settlementModeRes != null && settlementModeRes.ConfParams != null && settlementModeRes.ConfParams.Any())
                            {
                                settlementModeConf = settlementModeRes.ConfParams.First();
                            }

                            // On this route the maintenance flag comes from
                            // SysConfigurationManager rather than from a bank-scoped search.
                            maintenanceModeConf = SysConfigurationManager.GetMaintenanceMode();
                        }

                        if (maintenanceModeConf != null)
                        {
                            bool.TryParse(maintenanceModeConf.ParamValue, out isMaintenanceMode);
                        }

                        if (settlementModeConf != null)
                        {
                            bool.TryParse(settlementModeConf.ParamValue, out isSettlementMode);
                        }

            // With a bank id the running-transaction check is limited to that bank; otherwise the
            // parameterless overload is used.
            if (requestParameter.BankId != null)
            {
                ((GetSystemModeRes)responseParameter).IsRunningTransaction =
                    ShadowBalanceDBHelper.CheckRunningTrxn(requestParameter.BankId.GetValueOrDefault());
            }
            else
            {
                ((GetSystemModeRes) responseParameter).IsRunningTransaction = ShadowBalanceDBHelper.CheckRunningTrxn();
            }
            responseParameter.IsMaintenanceMode = isMaintenanceMode;
            responseParameter.IsSettlementMode = isSettlementMode;

            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
