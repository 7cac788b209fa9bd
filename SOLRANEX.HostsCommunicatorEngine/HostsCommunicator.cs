/*
 * Base class of the host communicators. It holds the host's address, timeouts, SSL flag,
 * credentials and message settings as plain properties. Its virtual Connect, Disconnect and
 * SendMessage overloads throw NotSupportedException unless a subclass overrides them.
 * HostsCommunicatorWithVariables makes Connect and Disconnect return true and posts the
 * two-argument SendMessage as JSON. EPGCommunicator, ISOHostsCommunicator and NPSCommunicator each
 * override the overload they use, so a caller must pick the overload that its subclass overrides.
 */
using System;
using Common.Constants;
using Common.Message.IntegrationMessages;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class HostsCommunicator
    {
        public int HostID { get; set; }
        public int HostRefId { get; set; }
        public int CommuncationMessageTypeId { get; set; }
        public MessageFormat MessageFormat { get; set; }
        public int MessageType { get; set; }

        public string AdditionalExternalRequest { get; set; }
        public string APIKey { get; set; }
        public string APIReferenceId { get; set; }
        public string ExternalRequest { get; set; }
        public string ExternalResponse { get; set; }
        public string MoMoPayAPIToken { get; set; }
        public string MoMoPayVersionTwoToken { get; set; }
        public string AdditionalExternalResponse { get; set; }

        /// <summary>
        /// Throws here; HostsCommunicatorWithVariables returns true without opening anything, and
        /// NPSCommunicator connects through CheckConnection instead.
        /// </summary>
        public virtual bool Connect()
        {
            throw new NotSupportedException();
        }

        public virtual bool Disconnect()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The single-argument send, overridden by the ISO and NPS communicators; calling the
        /// two-argument form on them reaches the JSON post instead.
        /// </summary>
        public virtual ExternalResponseBase SendMessage(ExternalRequestBase Message)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The send that carries per-message settings (an AdditionalConfigurations subclass);
        /// HostsCommunicatorWithVariables posts JSON here, and EPGCommunicator replaces that with
        /// its own POST.
        /// </summary>
        public virtual ExternalResponseBase SendMessage(ExternalRequestBase Message, AdditionalConfigurations additionalConfigurations)
        {
            throw new NotSupportedException();
        }

        public virtual ExternalResponseBase SendMessageOnConnected(ExternalRequestBase Message)
        {
            throw new NotSupportedException();
        }

        public virtual ExternalUPGResponseBase SendMessage(ExternalUPGRequestBase Message)
        {
            throw new NotSupportedException();
        }

        public string APIUserId { get; set; }
        public string APIUserPassword { get; set; }
        public long? BankId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string CollectionWithNewCapabilitiesPrimaryKey { get; set; }
        public string CollectionWithNewCapabilitiesSecondryKey { get; set; }
        public long? CorrelationId { get; set; }
        public string CountryCode { get; set; }
        public string HostName { get; set; }
        public bool IsMiGSEnabled { get; set; }
        /// <summary>
        /// Chooses https over http when the JSON and EPG senders build the host's address.
        /// </summary>
        public bool IsSSLEnabled { get; set; }
        public string MomoPayCollectionDraftCapabilitiesPrimaryKey { get; set; }
        public string MomoPayCollectionDraftCapabilitiesSecondryKey { get; set; }
        public string MomoPayCollectionPrimaryKey { get; set; }
        public string MomoPayCollectionSecondryKey { get; set; }
        public string MomoPayDisbursementWithNewCapabilitiesPrimaryKey { get; set; }
        public string MomoPayDisbursementWithNewCapabilitiesSecondryKey { get; set; }
        public string MomoPayDisbursmentPrimaryKey { get; set; }
        public string MomoPayDisbursmentSecondryKey { get; set; }
        public string MomoPayRemittancesPrimaryKey { get; set; }
        public string MomoPayRemittancesSecondryKey { get; set; }
        public string MomoPayRemittanceWithNewCapabilitiesPrimaryKey { get; set; }
        public string MomoPayRemittanceWithNewCapabilitiesSecondryKey { get; set; }
        public int MomoPaySMSVersion { get; set; }
        public string MoMoPayTargetEnvironment { get; set; }
        /// <summary>
        /// Used both in the HTTP address and as the TCP port for the ISO and NPS connections.
        /// </summary>
        public int ServerPort { get; set; }
        public string SSLCertPassword { get; set; }
        public string StoreId { get; set; }
        public long? TPClientId { get; set; }
        public string TPEncryptionKey { get; set; }
        public long? TPMerchantId { get; set; }
        public string TPMerchantName { get; set; }
        /// <summary>
        /// Milliseconds allowed for a TCP connect; 0 or less falls back to 5000 in the ISO and NPS
        /// communicators.
        /// </summary>
        public int ConnectionTimeout { get; set; }
        /// <summary>
        /// Virtual so that NPSCommunicator can report its live socket state and ignore assignments.
        /// </summary>
        public virtual bool Isconnected { get; set; }
        public bool ManualCheckStatus { get; set; }
        /// <summary>
        /// Milliseconds; 0 or less means 30000, used for the EPG HTTP timeout, ISO stream reads and
        /// NPS response waits.
        /// </summary>
        public int ReadTimeout { get; set; }
        public string SamsungPayAPI { get; set; }
        public string SamsungPaySDKJS { get; set; }
        /// <summary>
        /// The host name or address placed into URLs and TCP connects.
        /// </summary>
        public string ServerIP { get; set; }
        public string ServerIP2 { get; set; }
        public int ServerPort2 { get; set; }
        public string SSLCertData { get; set; }
        public string SSLCertFile { get; set; }
        public string TPClientSecret { get; set; }
        public int WriteTimeout { get; set; }
        /// <summary>
        /// The host's name, as HostName
        /// </summary>
        public string Name { get { return HostName; } set { HostName = value; } }
    }
}
