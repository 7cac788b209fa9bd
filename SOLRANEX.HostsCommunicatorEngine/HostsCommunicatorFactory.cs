/*
 * Turns a host configuration record from HostsList into a ready communicator object. Both public
 * methods take the first record that matches, by host id or by message format, and then run the
 * same two steps. First, a switch on CommuncationMessageTypeId, refined by MessageFormat for ids 4
 * and 5, chooses the communicator class. Then a long block copies the record's connection, SSL,
 * timeout and per-provider credential settings onto it. Either method returns null when no record
 * matches or when the type id has no case. HostsList must be set before any lookup, and the
 * records in it are only read.
 */
using SOLRANEX.HostsCommunicatorEngine;
using Common.Constants;
using Common.Message.IntegrationMessages;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Holds no state besides HostsList, so one factory can serve both lookups as long as the list
    /// is filled first.
    /// </summary>
    public class HostsCommunicatorFactory
    {
        /// <summary>
        /// Both methods search this list front to back, so if two records share a host id or a
        /// format, only the earlier one is ever used. Leaving it null makes FirstOrDefault throw
        /// ArgumentNullException.
        /// </summary>
        public List<HostsCommunicator> HostsList { get; set; }
        /// <summary>
        /// Builds the communicator for the record whose HostID equals hostId. For example, a record
        /// with HostID 7 and type id 3 yields a new HTTPHostsCommunicator carrying that record's
        /// ServerIP and IsSSLEnabled. An id not in the list, or a record with type id 0 or 11,
        /// yields null.
        /// </summary>
        public HostsCommunicatorWithVariables GetHost(int hostId)
        {
            HostsCommunicatorWithVariables communicator = null;
            HostsCommunicator host = HostsList.FirstOrDefault(h => h.HostID == hostId);
            if (host != null)
            {
                // The type id alone decides ids 1, 2, 3 and 6 to 10, while for 4 and 5 the
                // record's MessageFormat picks among several classes. Listing case 2 before case 1
                // has no effect, since each label is a distinct constant.
                switch (host.CommuncationMessageTypeId)
                {
                    case 2:
                        // A new instance is made on each call, so the settings copied below belong
                        // to this caller alone.
                        communicator = new MWHostCommunicator();
                        break;
                    case 1:
                        communicator = new ISOHostsCommunicator();
                        break;
                    case 3:
                        communicator = new HTTPHostsCommunicator();
                        break;
                    case 4:
                        // Formats are tested top to bottom and the first match wins. A format
                        // handled here must also be added to the same chain in
                        // GetHostByMessageFormat, or the two lookups will disagree.
                        if (host.MessageFormat == MessageFormat.TXN_CyberSource_API || host.MessageFormat == MessageFormat.CyberSource)
                        {
                            communicator = new CyberSourceCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_UPG_API)
                        {
                            communicator = new UPGHostsCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_EPG_API || host.MessageFormat == MessageFormat.EPG)
                        {
                            communicator = new EPGCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_Samsung_API)
                        {
                            communicator = new SamsungCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_RENMETECTouchPoints_API)
                        {
                            communicator = new RENMETECTouchPointsCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_ApplePay_API)
                        {
                            communicator = new ApplePayCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_Benefit_API)
                        {
                            communicator = new BenefitHostsCommunicator();
                        }
                        
                        else if (host.MessageFormat == MessageFormat.TXN_MOMOPayAPI)
                        {
                            communicator = new MOMOPayCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_YELLOWBIRDAPI)
                        {
                            communicator = new YellowBirdDeliveryCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_MOMOPayNotificationAPI)
                        {
                            communicator = new MOMOPayNotificationCommunicator();
                        }
                        else
                        {
                            // Any other format value under type id 4 falls through to
                            // MPGSHostsCommunicator rather than to null. For example, type id 4
                            // with format EPG gets EPGCommunicator, but type id 4 with
                            // TXN_FD_SOAP_WS is not tested in this chain and ends here.
                            communicator = new MPGSHostsCommunicator();
                        }
                        break;
                    case 5:
                        // Only TXN_FD_SOAP_WS selects the SOAP communicator. Every other format
                        // under type id 5, for instance TXN_UPG_API, gets BEEHostsCommunicator.
                        if (host.MessageFormat == MessageFormat.TXN_FD_SOAP_WS)
                        {
                            communicator = new FDSoapCommuincator();
                        }
                        else
                        {
                            communicator = new BEEHostsCommunicator();
                        }
                        break;
                    case 6:
                        // Cases 6 to 10 take the object exposed by each class's static Instance
                        // property instead of constructing one, so the settings copied below are
                        // written onto that object. If it is shared, a later lookup overwrites
                        // what an earlier caller received.
                        communicator = NPSCommunicator.Instance;
                        break;
                    case 7:
                        communicator = MadaCommunicator.Instance;
                        break;
                    case 8:
                        communicator = EBSCommunicator.Instance;
                        break;
                    case 9:
                        communicator = NPGCommunicator.Instance;
                        break;
                    case 10:
                        communicator = AFSCommunicator.Instance;
                        break;
                }
                // This check fails only when the type id matched no case, and the method then
                // returns null without touching any settings.
                if (communicator != null)
                {
                    // Copies each setting one by one from the configuration record onto the
                    // communicator, leaving the record unchanged. A setting added to
                    // HostsCommunicator is not carried over until a line is added here and in
                    // GetHostByMessageFormat.
                    communicator.BankId = host.BankId;
                    // Timeouts are copied as stored, with no defaulting or range check, so a zero
                    // or negative value in the record reaches the communicator unchanged.
                    communicator.ConnectionTimeout = host.ConnectionTimeout;
                    communicator.HostID = host.HostID;
                    communicator.HostName = host.HostName;
                    communicator.HostRefId = host.HostRefId;
                    // The connection flag is taken from the record as stored, not from any Connect
                    // call made on this object.
                    communicator.Isconnected = host.Isconnected;
                    communicator.IsMiGSEnabled = host.IsMiGSEnabled;
                    // IsSSLEnabled and ServerIP are what HTTPHostsCommunicator.SendMessage reads
                    // to choose between https and http and to build its URL.
                    communicator.IsSSLEnabled = host.IsSSLEnabled;
                    communicator.MessageFormat = host.MessageFormat;
                    communicator.MessageType = host.MessageType;
                    communicator.ReadTimeout = host.ReadTimeout;
                    communicator.ServerIP = host.ServerIP;
                    // The second address and port are copied along with the primary ones, and
                    // nothing here chooses between them.
                    communicator.ServerIP2 = host.ServerIP2;
                    communicator.ServerPort = host.ServerPort;
                    communicator.ServerPort2 = host.ServerPort2;
                    // Certificate data, file and password are copied as stored even when
                    // IsSSLEnabled is false.
                    communicator.SSLCertData = host.SSLCertData;
                    communicator.SSLCertFile = host.SSLCertFile;
                    communicator.SSLCertPassword = host.SSLCertPassword;
                    communicator.WriteTimeout = host.WriteTimeout;
                    communicator.CommuncationMessageTypeId = host.CommuncationMessageTypeId;

                    //EPG
                    communicator.APIUserId = host.APIUserId;
                    // These values are copied for every communicator type, whichever class was
                    // chosen above, not only for the provider named in the section comment.
                    communicator.APIUserPassword = host.APIUserPassword;
                    communicator.StoreId = host.StoreId;

                    //Samsung Pay
                    communicator.SamsungPayAPI = host.SamsungPayAPI;
                    communicator.SamsungPaySDKJS = host.SamsungPaySDKJS;
                    communicator.TPClientId = host.TPClientId;
                    communicator.TPClientSecret = host.TPClientSecret;
                    communicator.TPMerchantId = host.TPMerchantId;
                    communicator.TPMerchantName = host.TPMerchantName;
                    communicator.TPEncryptionKey = host.TPEncryptionKey;

                   
                    //MOMOPay
                    communicator.MomoPayCollectionPrimaryKey = host.MomoPayCollectionPrimaryKey;
                    communicator.MomoPayCollectionSecondryKey = host.MomoPayCollectionSecondryKey;
                    communicator.CollectionWithNewCapabilitiesPrimaryKey = host.CollectionWithNewCapabilitiesPrimaryKey;
                    communicator.CollectionWithNewCapabilitiesSecondryKey = host.CollectionWithNewCapabilitiesSecondryKey;
                    communicator.MomoPayDisbursmentPrimaryKey = host.MomoPayDisbursmentPrimaryKey;
                    communicator.MomoPayDisbursmentSecondryKey = host.MomoPayDisbursmentSecondryKey;
                    communicator.MomoPayDisbursementWithNewCapabilitiesPrimaryKey = host.MomoPayDisbursementWithNewCapabilitiesPrimaryKey;
                    communicator.MomoPayDisbursementWithNewCapabilitiesSecondryKey = host.MomoPayDisbursementWithNewCapabilitiesSecondryKey;
                    communicator.MomoPayRemittancesPrimaryKey = host.MomoPayRemittancesPrimaryKey;
                    communicator.MomoPayRemittancesSecondryKey = host.MomoPayRemittancesSecondryKey;
                    communicator.MomoPayCollectionDraftCapabilitiesPrimaryKey = host.MomoPayCollectionDraftCapabilitiesPrimaryKey;
                    communicator.MomoPayCollectionDraftCapabilitiesSecondryKey = host.MomoPayCollectionDraftCapabilitiesSecondryKey;
                    communicator.MomoPayRemittanceWithNewCapabilitiesPrimaryKey = host.MomoPayRemittanceWithNewCapabilitiesPrimaryKey;
                    communicator.MomoPayRemittanceWithNewCapabilitiesSecondryKey = host.MomoPayRemittanceWithNewCapabilitiesSecondryKey;
                    communicator.MomoPayCollectionDraftCapabilitiesPrimaryKey = host.MomoPayCollectionDraftCapabilitiesPrimaryKey;
                    communicator.MomoPayCollectionDraftCapabilitiesSecondryKey = host.MomoPayCollectionDraftCapabilitiesSecondryKey;
                    // The target environment, SMS version and client credentials are copied
                    // alongside the keys, again regardless of the chosen class.
                    communicator.MoMoPayTargetEnvironment = host.MoMoPayTargetEnvironment;
                    communicator.MomoPaySMSVersion = host.MomoPaySMSVersion;
                    communicator.ClientId = host.ClientId;
                    communicator.ClientSecret = host.ClientSecret;
                    communicator.CorrelationId = host.CorrelationId;
                    communicator.CountryCode = host.CountryCode;
                    communicator.ManualCheckStatus = host.ManualCheckStatus;
                   
                }
            }
            // Null here means either no matching record or an unhandled type id, and callers
            // cannot tell which from the return value alone.
            return communicator;
        }
        /// <summary>
        /// Builds the communicator the same way as GetHost, but finds the first record whose
        /// MessageFormat equals messageFormat. Because that record's format is the argument itself,
        /// the argument decides the type-4 and type-5 branches. For example, TXN_Benefit_API on a
        /// record with type id 4 gives BenefitHostsCommunicator, while the same format on a record
        /// with type id 3 gives HTTPHostsCommunicator.
        /// </summary>
        public HostsCommunicatorWithVariables GetHostByMessageFormat(MessageFormat messageFormat)
        {
            HostsCommunicatorWithVariables communicator = null;
            // When several hosts use one format, the first in HostsList is chosen, and the others
            // cannot be reached through this method.
            HostsCommunicator host = HostsList.FirstOrDefault(h => h.MessageFormat == messageFormat);
            if (host != null)
            {
                // This switch mirrors the one in GetHost. If the two drift apart, the same record
                // yields different communicator classes depending on which lookup found it.
                switch (host.CommuncationMessageTypeId)
                {
                    case 2:
                        communicator = new MWHostCommunicator();
                        break;
                    case 1:
                        communicator = new ISOHostsCommunicator();
                        break;
                    case 3:
                        communicator = new HTTPHostsCommunicator();
                        break;
                    case 4:
                        if (host.MessageFormat == MessageFormat.TXN_CyberSource_API || host.MessageFormat == MessageFormat.CyberSource)
                        {
                            communicator = new CyberSourceCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_UPG_API)
                        {
                            communicator = new UPGHostsCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_EPG_API || host.MessageFormat == MessageFormat.EPG)
                        {
                            communicator = new EPGCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_Samsung_API)
                        {
                            communicator = new SamsungCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_RENMETECTouchPoints_API)
                        {
                            communicator = new RENMETECTouchPointsCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_ApplePay_API)
                        {
                            communicator = new ApplePayCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_Benefit_API)
                        {
                            communicator = new BenefitHostsCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_MOMOPayAPI)
                        {
                            communicator = new MOMOPayCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_YELLOWBIRDAPI)
                        {
                            communicator = new YellowBirdDeliveryCommunicator();
                        }
                        else if (host.MessageFormat == MessageFormat.TXN_MOMOPayNotificationAPI)
                        {
                            communicator = new MOMOPayNotificationCommunicator();
                        }
                        else
                        {
                            // Reached for any type-4 format outside the list above.
                            communicator = new MPGSHostsCommunicator();
                        }
                        break;
                    case 5:
                        if (host.MessageFormat == MessageFormat.TXN_FD_SOAP_WS)
                        {
                            communicator = new FDSoapCommuincator();
                        }
                        else
                        {
                            communicator = new BEEHostsCommunicator();
                        }
                        break;
                    case 6:
                        // As in GetHost, the object comes from Instance rather than being
                        // constructed, so the copy below writes settings onto it.
                        communicator = NPSCommunicator.Instance;
                        break;
                    case 7:
                        communicator = MadaCommunicator.Instance;
                        break;
                    case 8:
                        communicator = EBSCommunicator.Instance;
                        break;
                    case 9:
                        communicator = NPGCommunicator.Instance;
                        break;
                    case 10:
                        communicator = AFSCommunicator.Instance;
                        break;
                }
                // Null again means the type id had no case.
                if (communicator != null)
                {
                    // This is the same field-by-field copy as in GetHost, from the record onto the
                    // new or Instance object, and the record is not changed.
                    communicator.BankId = host.BankId;
                    communicator.ConnectionTimeout = host.ConnectionTimeout;
                    communicator.HostID = host.HostID;
                    communicator.HostName = host.HostName;
                    communicator.HostRefId = host.HostRefId;
                    communicator.Isconnected = host.Isconnected;
                    communicator.IsMiGSEnabled = host.IsMiGSEnabled;
                    communicator.IsSSLEnabled = host.IsSSLEnabled;
                    communicator.MessageFormat = host.MessageFormat;
                    communicator.MessageType = host.MessageType;
                    communicator.ReadTimeout = host.ReadTimeout;
                    communicator.ServerIP = host.ServerIP;
                    communicator.ServerIP2 = host.ServerIP2;
                    communicator.ServerPort = host.ServerPort;
                    communicator.ServerPort2 = host.ServerPort2;
                    communicator.SSLCertData = host.SSLCertData;
                    communicator.SSLCertFile = host.SSLCertFile;
                    communicator.SSLCertPassword = host.SSLCertPassword;
                    communicator.WriteTimeout = host.WriteTimeout;
                    communicator.CommuncationMessageTypeId = host.CommuncationMessageTypeId;
                    //EPG
                    communicator.APIUserId = host.APIUserId;
                    communicator.APIUserPassword = host.APIUserPassword;
                    communicator.StoreId = host.StoreId;

                    //Samsung Pay
                    communicator.SamsungPayAPI = host.SamsungPayAPI;
                    communicator.SamsungPaySDKJS = host.SamsungPaySDKJS;
                    communicator.TPClientId = host.TPClientId;
                    communicator.TPClientSecret = host.TPClientSecret;
                    communicator.TPMerchantId = host.TPMerchantId;
                    communicator.TPMerchantName = host.TPMerchantName;

                    //MomoPay
                    communicator.MomoPayCollectionPrimaryKey = host.MomoPayCollectionPrimaryKey;
                    communicator.MomoPayCollectionSecondryKey = host.MomoPayCollectionSecondryKey;
                    communicator.CollectionWithNewCapabilitiesPrimaryKey = host.CollectionWithNewCapabilitiesPrimaryKey;
                    communicator.CollectionWithNewCapabilitiesSecondryKey = host.CollectionWithNewCapabilitiesSecondryKey;
                    communicator.MomoPayDisbursmentPrimaryKey = host.MomoPayDisbursmentPrimaryKey;
                    communicator.MomoPayDisbursmentSecondryKey = host.MomoPayDisbursmentSecondryKey;
                    communicator.MomoPayDisbursementWithNewCapabilitiesPrimaryKey = host.MomoPayDisbursementWithNewCapabilitiesPrimaryKey;
                    communicator.MomoPayDisbursementWithNewCapabilitiesSecondryKey = host.MomoPayDisbursementWithNewCapabilitiesSecondryKey;
                    communicator.MomoPayRemittancesPrimaryKey = host.MomoPayRemittancesPrimaryKey;
                    communicator.MomoPayRemittancesSecondryKey = host.MomoPayRemittancesSecondryKey;
                    communicator.MomoPayCollectionDraftCapabilitiesPrimaryKey = host.MomoPayCollectionDraftCapabilitiesPrimaryKey;
                    communicator.MomoPayCollectionDraftCapabilitiesSecondryKey = host.MomoPayCollectionDraftCapabilitiesSecondryKey;
                    communicator.MomoPayRemittanceWithNewCapabilitiesPrimaryKey = host.MomoPayRemittanceWithNewCapabilitiesPrimaryKey;
                    communicator.MomoPayRemittanceWithNewCapabilitiesSecondryKey = host.MomoPayRemittanceWithNewCapabilitiesSecondryKey;
                    communicator.MomoPayCollectionDraftCapabilitiesPrimaryKey = host.MomoPayCollectionDraftCapabilitiesPrimaryKey;
                    communicator.MomoPayCollectionDraftCapabilitiesSecondryKey = host.MomoPayCollectionDraftCapabilitiesSecondryKey;
                    communicator.MoMoPayTargetEnvironment = host.MoMoPayTargetEnvironment;
                    communicator.MomoPaySMSVersion = host.MomoPaySMSVersion;
                    communicator.ClientId = host.ClientId;
                    communicator.ClientSecret = host.ClientSecret;
                    communicator.CorrelationId = host.CorrelationId;
                    communicator.CountryCode = host.CountryCode;
                    // ManualCheckStatus is the last setting copied. Anything not assigned in this
                    // block keeps the value the communicator had when it was created or fetched.
                    communicator.ManualCheckStatus = host.ManualCheckStatus;

                }
            }
            // Returns null when no record has this format, or when its type id is outside 1 to 10.
            return communicator;
        }
    }
}
