/*
 * Fetches wallet settlement logs from the PWMS communicator for a date range and file type,
 * resolving the scheme from the bank's aggregator lookup. The request is signed with a secure hash
 * over the scheme and channel id, using the operation's CubePwmsSecretKey, and then sent. A failed
 * reply, or empty logs for the requested file type, is raised as a business exception. Otherwise
 * both log fields and the scheme are copied to the response.
 */
#region Using Directives

using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System.Collections.Generic;
using System.Linq;

#endregion Using Directives

#pragma warning disable 1591

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Fixes the generic operation to the wallet settlement request and response types.
    /// </summary>
    [JsonNetFilter]
    public class FetchWalletSettlement : FetchWalletSettlement<FetchWalletSettlementReq, FetchWalletSettlementRes>
    {
        public FetchWalletSettlement()
        {
        }
    }

    public class FetchWalletSettlement<T, R> : TransformOperationBase<T, R> where T : FetchWalletSettlementReq, new() where R : FetchWalletSettlementRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            string schemeValue = string.Empty;

            // Only the first aggregator entry's DisplayName is used; with no entries the scheme
            // stays empty.
            List<Common.DbPropertyLayer.Lookup> aggregator = LookupDBHelper.GetLookup(Framework.Definitions.LookupEntities.Aggregator, requestParameter.BankId);

            if(aggregator != null && aggregator.Any())
            {
                schemeValue = aggregator.First().DisplayName;
            }

            // A missing DateFrom or DateTo becomes DateTime.MinValue before being formatted as
            // yyyyMMddHHmmss text.
            FetchSettlementLogsReq request = new FetchSettlementLogsReq
            {
                DateFrom = requestParameter.DateFrom.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                DateTo = requestParameter.DateTo.GetValueOrDefault().ToString("yyyyMMddHHmmss"),
                Scheme = schemeValue,
                FileType = requestParameter.FileType,
                ChannelId = CubePwmsChannelId
            };

            Dictionary<string, string> plainData = new Dictionary<string, string>();
            // The hash input holds only these two fields, so DateFrom, DateTo and FileType are not
            // part of the signed string that ComposeData builds.
            plainData.Add(SecureHashKeys.Scheme.ToString(), request.Scheme);
            plainData.Add(SecureHashKeys.ChannelId.ToString(), request.ChannelId.ToString());
            string cleanString = SecureHashGenerator.ComposeData(plainData);
            request.SecureHash = SecureHash.GenerateSecureHash(cleanString, CubePwmsSecretKey);

            // Send message to PWMS communicator
            FetchSettlementLogsRes response = PWMSCommunicator.Instance.SendRequest<FetchSettlementLogsRes>(request, PWMSCommunicatorActions.FetchSettlementLogs, CUBELang.English);

            // A null or unsuccessful reply is a general error. A blank log for the requested file
            // type is reported as no data, while other file types pass without a content check.
            if (response == null || !response.Success)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.WalletSettlementError);
            }
            else if (requestParameter.FileType == FetchSettlementFileType.Transaction && string.IsNullOrWhiteSpace(response.TransactionLogs))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.WalletSettlementNoData);
            }
            else if (requestParameter.FileType == FetchSettlementFileType.Registeration && string.IsNullOrWhiteSpace(response.RegisterationLogs))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.WalletSettlementNoData);
            }

            // Both log fields are copied regardless of which file type was requested.
            responseParameter.RegisterationLogs = response.RegisterationLogs;
            responseParameter.TransactionLogs = response.TransactionLogs;
            responseParameter.Scheme = schemeValue;
        }
    }
}
