using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;

namespace Framework.Manager
{
    /// <summary>
    /// Reads the configuration parameters: a bank's own value first, else the system-wide one
    /// </summary>
    public static class SysConfigurationManager
    {
        public static ConfParameter GetConfParameter(string paramName, long? bankId = null)
        {
            return DataAccess.QueryFirst<ConfParameter>(
                "SELECT * FROM \"ConfParameter\" WHERE \"ParamName\" = @paramName AND (\"BankId\" = @bankId OR \"BankId\" IS NULL) ORDER BY \"BankId\" NULLS LAST LIMIT 1",
                new { paramName, bankId });
        }

        public static string GetConfParameterValue(string paramName, long? bankId = null)
        {
            return GetConfParameter(paramName, bankId)?.ParamValue;
        }

        public static bool GetConfParamBool(string paramName, long? bankId = null)
        {
            bool value;
            return bool.TryParse(GetConfParameterValue(paramName, bankId), out value) && value;
        }

        public static ConfParameter GetMaintenanceMode()
        {
            return GetConfParameter(ConfParameterConstants.MaintenanceMode);
        }

        public static ConfParameter GetSettlementMode(long bankId)
        {
            return GetConfParameter(ConfParameterConstants.IsSettlementMode, bankId);
        }

        public static ConfParameter GetDefaultCurrency(long bankId)
        {
            return GetConfParameter(ConfParameterConstants.DefaultCurrency, bankId);
        }

        /// <summary>
        /// The banks' own settlement-mode parameters
        /// </summary>
        public static List<ConfParameter> GetSettlementModeForAllBanks()
        {
            return DataAccess.Query<ConfParameter>("SELECT * FROM \"ConfParameter\" WHERE \"ParamName\" = @name AND \"BankId\" IS NOT NULL ORDER BY \"BankId\"",
                new { name = ConfParameterConstants.IsSettlementMode });
        }

        /// <summary>
        /// The parameters are read from the database at each call: nothing is kept to reload
        /// </summary>
        public static void ReloadAllConfParameters()
        {
        }

        /// <summary>
        /// Whether the bank allows exceptional merchant discount rates: its IsMDRExceptional parameter
        /// </summary>
        public static ConfParameter GetBankMDRExp(long bankId)
        {
            return GetConfParameter(ConfParameterConstants.IsMDRExceptional, bankId);
        }

        /// <summary>
        /// Whether the bank allows more than one refund of a transaction: its EnableMultiRefundTransactionPerBank parameter
        /// </summary>
        public static bool EnableMultiRefundTransactionPerBank(long bankId)
        {
            return GetConfParamBool(ConfParameterConstants.EnableMultiRefundTransactionPerBank, bankId);
        }

        /// <summary>
        /// The date (yyyyMMdd) of NPS's latest cutover, as the NPS listener keeps it
        /// </summary>
        public static ConfParameter GetCutoverNPS()
        {
            return GetConfParameter(ConfParameterConstants.CutoverNPSEnvVar);
        }
    }
}
