/*
 * Fetches communication logs from the PWMS host rather than from the local database. Execute
 * copies the date range, merchant, terminal, paging, sorting, PWMS, scheme, client and Tahweel
 * identifiers into a CommunicationLogSearchExtReq. It sets the channel to the inherited
 * CubePwmsChannelId, signs the request and sends it through the PWMSCommunicator singleton. A null
 * or unsuccessful reply becomes a SOLRANEXBusinessException; otherwise the remote total count and
 * log list are copied into the response unchanged.
 */
using System.Collections.Generic;
using Common.Constants;
using Common.Constants.Resources;
using Common.Exceptions;
using Common.Message;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.TahweelMessages;
using Framework.Core;
using Framework.Definitions;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;



namespace SOLRANEX.LogManagement
{
    public class SearchCommunicationLogPWMS : SearchCommunicationLogPWMS<CommunicationLogSearchPWMSReq, CommunicationLogSearchPWMSRes>
    {
		#region #Constructors

		#endregion
	}

    public class SearchCommunicationLogPWMS<T, R> : TransformOperationBase<T, R>
        where T : CommunicationLogSearchPWMSReq, new()
        where R : CommunicationLogSearchPWMSRes, new()
    {
        #region Methods
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var request = new CommunicationLogSearchExtReq()
            {
                DateFrom = requestParameter.DateFrom,
                DateTo = requestParameter.DateTo,
                MerchantId = requestParameter.MerchantId,
                TerminalId = requestParameter.TerminalId,
                ChannelId = CubePwmsChannelId,
                DisplayLength = requestParameter.DisplayLength,
                DisplayStart = requestParameter.DisplayStart,
                SortCol = requestParameter.SortCol,
                SortDir = requestParameter.SortDir,
                CurrentPage = requestParameter.CurrentPage,
                PWMSId = requestParameter.PWMSId,
                Scheme = requestParameter.Scheme,
                ClientId = requestParameter.ClientId,
                TahweelMID = requestParameter.TahweelMID
            };

            // The hashed data is a dictionary holding only the channel id, keyed by
            // CubePwmsSecretKey. The filter and paging fields are not part of the hashed data.
            request.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string> { { SecureHashKeys.ChannelId.ToString(), request.ChannelId.ToString() } }), CubePwmsSecretKey);

            var response = PWMSCommunicator.Instance.SendRequest<CommunicationLogSearchExtRes>(request, PWMSCommunicatorActions.GetCommunicationLogs);
            // A missing reply is reported as a server connection error, while a reply with Success
            // false surfaces the host's own message.
            if(response == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
            }
            if(!response.Success)
            {
                throw new SOLRANEXBusinessException(response.Message);
            }

            responseParameter.TotalCount = response.TotalCount;
            responseParameter.Logs = response.Logs;
        }
        #endregion
    }
}
