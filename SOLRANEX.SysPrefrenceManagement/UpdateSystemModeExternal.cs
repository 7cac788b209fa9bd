/*
 * Exposes the settlement-mode update to anonymous callers, gated by an HMAC over the request.
 * AllowAnonymous returning true sends the inherited Execute down its settlement-mode branch.
 * BeforeExecute rejects any request whose HMac does not match a hash computed from SystemModeValue
 * and TxnDateTime with a secret read from configuration.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.SysPrefrencesMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.Security;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.SysPrefrenceManagement
{
    public class UpdateSystemModeExternal : UpdateSystemModeExternal<UpdateSystemModeExternalReq, UpdateSystemModeExternalRes>
    {
    }

    public class UpdateSystemModeExternal<T, R> : UpdateSystemMode<T, R>
        where T : UpdateSystemModeExternalReq, new()
        where R : UpdateSystemModeExternalRes, new()
    {
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }

        public override bool AllowAnonymous
        {
            get { return true; }
        }

        protected override void ValidateRequest(T requestParameter)
        {
            base.ValidateRequest(requestParameter);
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // A blank HMac or a mismatch throws not-authorized; the comparison uses
            // SecureHash.FixedTimeEquals rather than plain string equality.
            if (string.IsNullOrWhiteSpace(requestParameter.HMac) ||
                !SecureHash.FixedTimeEquals(UpdateSystemModeExternalHMAC(requestParameter), requestParameter.HMac))
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.NotAuthorized);
            }
        }

        private string UpdateSystemModeExternalHMAC(T request)
        {
            var requestParameterHashMap = new Dictionary<string, string>
            {
                {MwServerConstants.SystemModeValue, request.SystemModeValue.ToString()},
                {MwServerConstants.TxnDateTime, request.TxnDateTime}
            };
            string data = ComposeData(requestParameterHashMap);
            // The secret is read from configuration on each call.
            string key = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpdateSystemModeExternalSecretKey);

            return SecureHash.GenerateSecureHash(data, key);
        }

        /// <summary>
        /// Joins entries as key=value pairs separated by '&amp;', skipping null, empty or
        /// whitespace values. For example, SystemModeValue "True" with a blank TxnDateTime yields
        /// only "&lt;SystemModeValue key&gt;=True". A null map gives an empty string.
        /// </summary>
        private static string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
            {
                return string.Empty;
            }

            var serializedData = string.Empty;

            requestParameters = requestParameters.ToDictionary(pair => pair.Key, pair => pair.Value);

            foreach (var keyValuePair in requestParameters)
            {
                if (keyValuePair.Value != null && string.IsNullOrWhiteSpace(keyValuePair.Value) == false)
                {
                    serializedData += string.Format("{0}={1}&", keyValuePair.Key, keyValuePair.Value);
                }
            }
            // Trim removes the trailing '&' left after the last appended pair.
            return serializedData.Trim('&');
        }
    }
}
