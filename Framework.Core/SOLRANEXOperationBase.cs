/*
 * Supplies a generic base for request/response operations: empty hooks for derived operations plus
 * shared services for host eligibility, localized messages, maintenance and settlement guards,
 * audit trails, cash transaction storage, email, SMS and communication logging.
 * GetChangingForAudit diffs CurrentDataForAudit against the request and drops noise fields, then
 * LocalizationDataAudit rewrites ids, enum numbers and encrypted values as readable text and
 * records deleted document rows that the first method appends. Setting a payload property stamps
 * its log time, and SaveCommunicationLogsAndExceptionLogs writes them once InternalRequest holds
 * text. SendSms clears and refills static provider, bank and routing state under a lock before
 * every message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common.Constants;
using Common.Message;
using Framework.Definitions;
using Framework.Interfaces;

using Common.Exceptions;
using Framework.Manager;
using SOLRANEX.Utilities;
using Common.DbPropertyLayer;
using Common.Message.Framework.core;
using Common.Message.ApprovalPipelineMessages;
using System.Globalization;
using System.Threading.Tasks;
using KellermanSoftware.CompareNetObjects;
using System.Net.Mail;
using System.Net.Mime;
using SOLRANEX.DBHelper;
using Twilio;
using System.IO;
using Newtonsoft.Json;
using RestSharp;
using System.Resources;
using Common.Constants.Resources;
using System.Text.RegularExpressions;
using SOLRANEX.Security;
using System.Web;
using Framework.Core.SMS;
using Common.Message.BalanceManagement;
using Common.Message.IntegrationMessages;
using Common.Message.BankNotificationManagement;
using System.ServiceModel.Channels;
using Common.Message.IntegrationMessages.BankNotificationManagement;
using System.Net;
using Hangfire;
using static NuGet.CollectionExtensions;
using MessagesAdapter = SOLRANEX.Adapters.MessagesAdapter;
using DataAuditFields = Common.Constants.Resources.DataAuditFields;


namespace Framework.Core
{
    /// <summary>
    /// T needs a parameterless constructor because GetChangingForAudit builds an empty T as the
    /// comparison baseline when no current data was supplied; R carries the same constraint, but
    /// the shown base code never constructs an R.
    /// </summary>
    public abstract class SOLRANEXOperationBase<T, R> : IOperationsBase<T, R>
        where T : RequestBase, new()
        where R : ResponseBase, new()
    {
        #region   Vars 

        /// <summary>
        /// Backing fields for the logged payloads; they are written through the matching properties
        /// so that every new value also refreshes that property's log timestamp.
        /// </summary>
        private string _InternalRequest;
        private string _InternalResponse;
        private string _ExternalRequest;
        private string _ExternalResponse;
        private string _AdditionalExternalRequest;
        private string _AdditionalExternalResponse;

        #endregion

        #region Props 

        /// <summary>
        /// Read by ValidateSystemMode: settlement mode blocks an operation only when this is true,
        /// so operations that leave it false keep running during settlement.
        /// </summary>
        protected virtual bool IsRefund { get; set; }

        protected virtual bool IgnoreCheckMaintenanceMode { get; set; }

        /// <summary>
        /// Exceptions gathered while the operation runs; SaveCommunicationLogsAndExceptionLogs
        /// hands this list to LogException, which writes each entry against the new communication
        /// log id. It starts as an empty list, so adding to it needs no null check.
        /// </summary>
        protected virtual List<ExceptionDetails> ListExceptionDetails { get; set; } = new List<ExceptionDetails>();
        #endregion

        #region Methods

        /// <summary>
        /// Default hook bodies: this and the following validation, execution, pipeline and export
        /// members do nothing or return null in the base, so an operation gets behaviour only from
        /// what it overrides.
        /// </summary>
        protected virtual void CheckMaintenanceMode()
        {
        }

        protected virtual void CheckAuthorizationType(T requestParameter)
        {
        }

        protected virtual void CheckHMAC(T requestParameter)
        {
        }

        protected virtual void ExecuteForPipeline(T requestParameter, R responseParameter)
        {

        }

        protected virtual void Execute(T requestParameter, R responseParameter)
        {

        }

        protected virtual void BeforeExecute(T requestParameter, R responseParameter)
        {

        }

        protected virtual void AfterExecute(T requestParameter, R responseParameter)
        {

        }

        protected virtual void ValidateRequestParam(T requestParameter)
        {

        }

        protected virtual void ValidateRequest(T requestParameter)
        {

        }

        public virtual void FillPipelineData(T requestParameter)
        {

        }

        /// <summary>
        /// The base produces no export text and returns null; a derived operation supplies the
        /// content by overriding.
        /// </summary>
        public virtual StringBuilder GetExportFile(T requestParameter,
                R responseParameter)
        {
            return null;
        }

        /// <summary>
        /// Like GetExportFile, the base returns null, meaning no PDF bytes unless a derived
        /// operation overrides it.
        /// </summary>
        public virtual byte[] GetExportPDFFile(T requestParameter,
                R responseParameter)
        {
            return null;
        }

        public virtual void FillExportFile(T requestParameter)
        {

        }

        public virtual void UpdateResponeForExportFile(T requestParameter,
                    R responseParameter)
        {

        }

        public virtual void CallGetAndSaveExportFile(T requestParameter,
                R responseParameter)
        {

        }

        /// <summary>
        /// Client address of the current web request, passed to exception logging; it is null when
        /// there is no HttpContext, and empty when reading the request throws, as ASP.NET does
        /// where no request is available.
        /// </summary>
        public string clientIpAddress
        {
            get
            {
                try
                {
                    return HttpContext.Current?.Request?.UserHostAddress;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The base log record carries only the request time in the current culture's default
        /// format; overrides add the transaction, terminal, merchant and batch details that
        /// SaveCommunicationLogsAndExceptionLogs reads from it.
        /// </summary>
        public virtual CommunicationLog FillCommunicationLogObj(T request)
        {
            var obj = new CommunicationLog();
            obj.RequestDateTime = DateTime.Now.ToString();
            return obj;
        }

        /// <summary>
        /// Stored state before the change; GetChangingForAudit compares it with the incoming
        /// request. Left null, the comparison runs against a fresh T, so every field the request
        /// sets shows up as a new value with an empty old value.
        /// </summary>
        public T CurrentDataForAudit
        {
            get;
            set;
        }

        /// <summary>
        /// Row indexes of merchant documents whose IsDeleted field changed. GetChangingForAudit
        /// resets it, LocalizationDataAudit fills it while labelling document rows, and
        /// GetChangingForAudit then turns each distinct index into a deletion entry.
        /// </summary>
        public List<int> MerchantDocumentsDeletedForAudit
        {
            get;
            set;
        }

        /// <summary>
        /// Drives audit output: Approve, Complete and Add keep only entries with a new value, other
        /// actions also keep entries that were cleared, and Edit makes LocalizationDataAudit return
        /// an empty list.
        /// </summary>
        public PipelineActions PipelineAction { get; set; }

        /// <summary>
        /// This and the next three lists label MDR rows by position: LocalizationDataAudit reads
        /// entry n for the channel and terminal text of row n of the exceptional or template
        /// collection, and an index past the end yields an empty label instead of an error.
        /// </summary>
        public List<string> MDRExceptionalListChannelForAudit
        {
            get;
            set;
        }

        public List<string> MDRExceptionalListTerminalTypeForAudit
        {
            get;
            set;
        }

        public List<string> MDRExceptionalListChannelTemplateForAudit
        {
            get;
            set;
        }

        public List<string> MDRExceptionalListTerminalTypeTemplateForAudit
        {
            get;
            set;
        }

        /// <summary>
        /// File names by document row; LocalizationDataAudit uses entry n to label
        /// MerchantDocuments[n] changes and omits the name when the index is out of range.
        /// </summary>
        public List<string> MerchantDocumentsListForAudit
        {
            get;
            set;
        }

        public List<string> PipelineOperationsForAudit
        {
            get;
            set;
        }

        /// <summary>
        /// Approval module names before the change; GetChangingForAudit compares it with
        /// ApprovalModuleAccessListForAudit and, when they differ, adds one entry holding both
        /// lists comma-joined.
        /// </summary>
        public List<string> ApprovalModuleAccessListCurrentForAudit
        {
            get;
            set;
        }

        public List<string> ApprovalModuleAccessListForAudit
        {
            get;
            set;
        }

        /// <summary>
        /// The base returns default(R), which is null because R is a class type; derived operations
        /// override this to run the actual work.
        /// </summary>
        public virtual R ExecuteOperation(T requestParameter)
        {
            R responseParameter = default(R);

            return responseParameter;
        }

        /// <summary>
        /// Each assignment also records the assignment time, later stored as this payload's log
        /// time; reading the property leaves the stamp unchanged.
        /// </summary>
        protected virtual string InternalRequest
        {
            get { return _InternalRequest; }
            set
            {
                // Twelve-hour clock with milliseconds and an AM/PM marker, so request and response
                // stamps set within the same second can still be ordered to the millisecond.
                InternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalRequest = value;
            }
        }

        protected virtual string InternalResponse
        {
            get { return _InternalResponse; }
            set
            {
                InternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalResponse = value;
            }
        }

        protected virtual string ExternalRequest
        {
            get { return _ExternalRequest; }
            set
            {
                ExternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalRequest = value;
            }
        }

        protected virtual string ExternalResponse
        {
            get { return _ExternalResponse; }
            set
            {
                ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalResponse = value;
            }
        }

        /// <summary>
        /// Stamps set by the payload setters; SaveCommunicationLogsAndExceptionLogs passes each one
        /// only when its payload is non-blank, so a stamp is never logged next to an empty payload.
        /// </summary>
        protected virtual string InternalRequestLogDateTime { get; set; }
        protected virtual string InternalResponseLogDateTime { get; set; }
        protected virtual string ExternalRequestLogDateTime { get; set; }
        protected virtual string ExternalResponseLogDateTime { get; set; }

        protected virtual string AdditionalExternalRequest
        {
            get { return _AdditionalExternalRequest; }
            set
            {
                // Unlike the four main payloads, the additional ones are stamped with the default
                // DateTime.ToString format of the current culture, without milliseconds.
                AdditionalExternalRequestLogDateTime = DateTime.Now.ToString();
                _AdditionalExternalRequest = value;
            }
        }

        protected virtual string AdditionalExternalResponse
        {
            get { return _AdditionalExternalResponse; }
            set
            {
                AdditionalExternalResponseLogDateTime = DateTime.Now.ToString();
                _AdditionalExternalResponse = value;
            }
        }

        protected virtual string AdditionalExternalRequestLogDateTime { get; set; }
        protected virtual string AdditionalExternalResponseLogDateTime { get; set; }

        /// <summary>
        /// Passed unchanged into both communication log writes, the main one and the additional
        /// external one; derived operations set them to describe the exchanged message.
        /// </summary>
        protected virtual int MessageTypeId { get; set; }
        protected virtual int MessageFormatId { get; set; }

        #region Check Date Time according to merchant bank-id if it exists

        /// <summary>
        /// Returns the current time for a bank: with no bankId, the bank comes from the merchant,
        /// then the bank's DefaultAddedHourToTimezoneUTC setting is added as an hour offset to UTC.
        /// Example: a setting of "3" gives UtcNow plus 3 hours; a blank or non-integer setting
        /// falls back to the server's local time.
        /// </summary>
        public DateTime GetDateTimeZone(decimal? merchantId = null, long? bankId = null)
        {
            if (bankId == null)
            {
                // A null merchantId becomes 0 for this lookup; if no merchant is found, bankId
                // stays null and the configuration is read without a bank.
                var merchant = MerchantDBHelper.GetMerchantByMerchantId(merchantId.GetValueOrDefault());
                if (merchant != null)
                {
                    bankId = merchant.BankId;
                }
            }

            var customGmtTime = 0;
            // Only whole-hour offsets are accepted; a value such as "5.5" fails TryParse and
            // yields local time, while "-2" gives two hours behind UTC.
            if (Int32.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.DefaultAddedHourToTimezoneUTC, bankId), out customGmtTime))
            {
                return DateTime.UtcNow.AddHours(customGmtTime);
            }

            return DateTime.Now;
        }

        #endregion

        //Start IBCUBE Channel
        public int CubePwmsChannelId
        {
            get
            {
                var result = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CubePwmsChannelId);
                // Returns -1 when the setting is blank or whitespace; a non-numeric value makes
                // Convert.ToInt32 throw to the caller.
                return (!string.IsNullOrWhiteSpace(result)) ? Convert.ToInt32(result) : -1;
            }

        }

        public string CubePwmsSecretKey
        {
            get
            {
                return SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CubePwmsSecretKey);
            }
        }

        //End IBCUBE Channel

        protected bool ValidateHostWithBankConfg(int hostId, bool isWebRequest, BankConfiguration bankConfiguration, Merchant currMerchant, bool isAllowSamsungPay = false)
        {
            // Decides whether a host may serve the merchant: the host must exist, pass the
            // domestic-route restriction, then match one format branch whose bank channel flags
            // fit the request kind, web or POS. Only the first branch whose condition holds is
            // evaluated; a POS_NPS host whose merchant lacks the channel flag falls through, and
            // no later branch tests that format, so it ends invalid.
            var isValidHost = false;
            if (hostId <= 0)
            {
                return isValidHost;
            }

            // Host ids of zero or below are rejected before this lookup, and an id unknown to the
            // hosts factory also returns false.
            var host = MWServer.Instance.HostsFactory.GetHost(hostId);
            if (host == null)
            {
                return isValidHost;
            }

            #region Validate Merchant Channel

            // The merchant's channel info feeds both the domestic-route check and the per-format
            // account tests below, so it is fetched once for the whole method.
            FetchMerchantChannelRes merchantChannelInfo = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq { Merchant = currMerchant });

            // Domestic routing applies only when both the bank and the merchant have it on; it
            // then restricts the host to one format and returns false at once for any other, while
            // a matching host still has to pass the format checks that follow.
            if (bankConfiguration.DomesticRoute && merchantChannelInfo.IsDomesticRoute)
            {
                // With EnvironmentName IBCUBE and the IsLibya resource equal to true in any letter
                // case, the domestic route requires the format tested in the inner branch; every
                // other setup requires POS_NPS.
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.IBCUBE.ToString() && Common.Constants.Resources.SOLRANEX_App_GlobalResources.IsLibya.ToLower() == "true")
                {
                    if (host.MessageFormat != MessageFormat.CyButeNGeniusOnline)
                    {
                      return  false;
                    }
                }
                else
                {
                    if (host.MessageFormat != MessageFormat.POS_NPS)
                    {
                      return false;
                    }
                }


            }


            #endregion

            //Validate POS_NPS_ProxyNumber OR NPS
            if (host.MessageFormat == MessageFormat.POS_NPS && merchantChannelInfo.IsMeeza == true)
            {
                // For a POS_NPS host whose merchant carries the flag tested above, web requests
                // need the bank's e-commerce and e-commerce NPS flags, and non-web requests need
                // the POS and POS NPS flags.
                if (isWebRequest && bankConfiguration.IsEcommerce && bankConfiguration.IsEcommerce_NPS)
                {
                    isValidHost = true;
                }
                else if (isWebRequest == false && bankConfiguration.IsPos && bankConfiguration.IsPos_NPS)
                {
                    isValidHost = true;
                }
            }
            //Validate CyButeNGeniusOnline OR NPG
            else if (host.MessageFormat == MessageFormat.CyButeNGeniusOnline && merchantChannelInfo.IsNPG == true)
            {
                // This format is accepted only for web requests with the bank's e-commerce and
                // matching sub-flag; a POS request leaves the host invalid.
                if (isWebRequest && bankConfiguration.IsEcommerce && bankConfiguration.IsEcommerce_NPG)
                {
                    isValidHost = true;
                }
            }
            //Validate MiGS OR MiGS
            else if (host.MessageFormat == MessageFormat.MiGS && merchantChannelInfo.MiGSAccountId != null
                && merchantChannelInfo.MiGSAccountId.Any())
            {
                // Account-based formats: the merchant needs a non-null, non-empty account id for
                // the host's format, and the bank must enable ICS plus the ICS sub-flag for the
                // request kind; the next three branches use the same flags. Example: a web request
                // with an account id present and IsEcommerce, IsEcommerce_ICS and the e-commerce
                // sub-flag true is valid; a POS request needs IsPos, IsPos_ICS and the POS
                // sub-flag instead.
                if (isWebRequest && bankConfiguration.IsEcommerce && bankConfiguration.IsEcommerce_ICS
                   && bankConfiguration.Ecommerce_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
                else if (isWebRequest == false && bankConfiguration.IsPos && bankConfiguration.IsPos_ICS
                    && bankConfiguration.Pos_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
            }
            //Validate MPGS OR MPGS
            else if (host.MessageFormat == MessageFormat.MPGS && merchantChannelInfo.MPGSAccountId != null
                && merchantChannelInfo.MPGSAccountId.Any())
            {
                // Same bank flags as the branch above; only the merchant account id checked
                // differs.
                if (isWebRequest && bankConfiguration.IsEcommerce && bankConfiguration.IsEcommerce_ICS
                   && bankConfiguration.Ecommerce_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
                else if (isWebRequest == false && bankConfiguration.IsPos && bankConfiguration.IsPos_ICS
                    && bankConfiguration.Pos_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
            }
            //Validate CyberSource OR MiGS
            else if (host.MessageFormat == MessageFormat.CyberSource && merchantChannelInfo.CyberSourceAccountId != null &&
                     merchantChannelInfo.CyberSourceAccountId.Any())
            {
                if (isWebRequest && bankConfiguration.IsEcommerce && bankConfiguration.IsEcommerce_ICS
                   && bankConfiguration.Ecommerce_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
                else if (isWebRequest == false && bankConfiguration.IsPos && bankConfiguration.IsPos_ICS &&
                         bankConfiguration.Pos_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
            }
            //Validate EPG OR MiGS
            else if (host.MessageFormat == MessageFormat.EPG && merchantChannelInfo.EPGAccountId != null)
            {
                // This format needs only a non-null account id; emptiness is not tested here,
                // unlike the three branches above.
                if (isWebRequest && bankConfiguration.IsEcommerce && bankConfiguration.IsEcommerce_ICS
                  && bankConfiguration.Ecommerce_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
                else if (isWebRequest == false && bankConfiguration.IsPos && bankConfiguration.IsPos_ICS
                    && bankConfiguration.Pos_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
            }
            //Validate Telr - OR Thawani
            else if ((host.MessageFormat == MessageFormat.Telr) || (host.MessageFormat == MessageFormat.Thawani))
            {
                // The two formats in this branch are valid for any request kind, with no bank flag
                // or merchant account checked.
                isValidHost = true;
            }
            //Validate InvoiceCloud
            else if (host.MessageFormat == MessageFormat.InvoiceCloud)
            {
                if (isWebRequest && bankConfiguration.IsEcommerce && bankConfiguration.IsEcommerce_ICS
                   && bankConfiguration.Ecommerce_ICS_IsMiGS == true)
                {
                    isValidHost = true;
                }
            }
            //VISA OR POS OR CTP
            else if (host.MessageFormat == MessageFormat.VISA || host.MessageFormat == MessageFormat.POS
                || host.MessageFormat == MessageFormat.FSS || host.MessageFormat == MessageFormat.STC || host.MessageFormat == MessageFormat.ACIWorldWide)
            {
                // The formats grouped here need only the bank's base ICS flag for the request
                // kind, without the ICS sub-flag required by the account-based branches.
                if (isWebRequest && bankConfiguration.IsEcommerce && bankConfiguration.IsEcommerce_ICS)
                {
                    isValidHost = true;
                }
                else if (isWebRequest == false && bankConfiguration.IsPos && bankConfiguration.IsPos_ICS)
                {
                    isValidHost = true;
                }

            }
            else if ((int)host.MessageFormat == 1017 && merchantChannelInfo.IsUPG == true)
            {
                // Format value 1017 is matched by its number and depends only on the merchant's
                // IsUPG flag, not on any bank channel flag or request kind.
                isValidHost = true;
            }

            if (isValidHost && isAllowSamsungPay)
            {
                // The wallet restriction can only narrow the result: a host that passed stays
                // valid only for a web request, on the single format named in this test, with both
                // of that host's wallet settings non-blank.
                isValidHost = isWebRequest && (
                               host.MessageFormat == MessageFormat.CyberSource
                               && !string.IsNullOrWhiteSpace(host.SamsungPayAPI)
                               && !string.IsNullOrWhiteSpace(host.SamsungPaySDKJS));
            }

            return isValidHost;
        }

        #region GetCulture @ GetErrorMessages @ GetNotificationMessage

        protected CultureInfo GetCulture(CUBELang lang)
        {
            // Arabic culture for CUBELang.ar and English for every other value, so resource
            // lookups fall back to English texts for any other language.
            return lang == CUBELang.ar ? new CultureInfo(MwServerConstants.ArCulture) : new CultureInfo(MwServerConstants.EnCulture);
        }

        protected string GetErrorMessage(ErrorMessagesEnum messageKey, CUBELang lang)
        {
            return GetErrorMessage(messageKey.ToString(), lang);
        }

        /// <summary>
        /// Looks the key up in the error resources for the language; when no text is found, or it
        /// is blank, the key itself is returned so the caller still gets a non-empty message for a
        /// non-empty key.
        /// </summary>
        protected string GetErrorMessage(string messageKey, CUBELang lang)
        {
            CultureInfo cultureInfo = GetCulture(lang);
            object resourceObj = ErrorMessages.ResourceManager.GetObject(messageKey.ToString(), cultureInfo);

            if (resourceObj != null && !string.IsNullOrWhiteSpace(resourceObj.ToString()))
            {
                return resourceObj.ToString();
            }

            return messageKey.ToString();
        }

        protected virtual bool CheckSystemMode { get; set; }
        public virtual void ValidateSystemMode(CUBELang lang, Merchant merchant)
        {
            // Maintenance mode blocks every caller of this method: a setting that parses as true
            // throws a business exception with the localized text, while a missing or unparseable
            // setting counts as off.
            ConfParameter maintenanceMode = SysConfigurationManager.GetMaintenanceMode();
            if (maintenanceMode != null)
            {
                bool maintenanceModeBool = false;
                if (bool.TryParse(maintenanceMode.ParamValue, out maintenanceModeBool) && (maintenanceModeBool == true))
                {
                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Err_SystemIsInMaintenanceMode, lang));
                }
            }

            ConfParameter settlementMode = null;
            if (merchant != null)
            {
                // Settlement mode is a per-bank setting, so without a merchant it is never read
                // and only maintenance mode can block the call.
                settlementMode = SysConfigurationManager.GetSettlementMode(merchant.BankId.GetValueOrDefault());
            }
            if (settlementMode != null)
            {
                bool settlementModeBool = false;
                // Balance checking applies to SVA-account merchants in every case, and to other
                // merchants only when the bank's CheckBalanceForBACC setting is true.
                var checkBalanceForBACC = (merchant != null && (merchant.IsSVAAccount || (!merchant.IsSVAAccount && SysConfigurationManager.GetConfParamBool(ConfParameterConstants.CheckBalanceForBACC, merchant.BankId))));
                // Every condition must hold to throw: settlement mode parses as true, IsRefund is
                // set and balance checking applies. Example: a refund for a non-SVA merchant whose
                // bank has CheckBalanceForBACC off proceeds even during settlement.
                if (bool.TryParse(settlementMode.ParamValue, out settlementModeBool) 
                    && (settlementModeBool == true) && IsRefund == true && checkBalanceForBACC)
                {
                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.Err_SystemIsInSettlementMode, lang));
                }
            }
        }

        

        protected string GetNotificationMessage(NotificationMessagesEnum messageKey, CUBELang lang)
        {
            return GetNotificationMessage(messageKey.ToString(), lang);
        }

        /// <summary>
        /// Unlike GetErrorMessage, a missing or blank notification text yields an empty string
        /// rather than the key, so callers can test for an absent message.
        /// </summary>
        protected string GetNotificationMessage(string messageKey, CUBELang lang)
        {
            CultureInfo cultureInfo = GetCulture(lang);
            object resourceObj = NotificationMessages.ResourceManager.GetObject(messageKey.ToString(), cultureInfo);

            if (resourceObj != null && !string.IsNullOrWhiteSpace(resourceObj.ToString()))
            {
                return resourceObj.ToString();
            }

            return string.Empty;
        }

        #endregion

        #region Audit Trails

        /// <summary>
        /// Builds the audit list for a pipeline request: diff, filter noise fields, drop empty or
        /// precision-only changes, add an approval-access entry when those lists differ, then
        /// either return the raw entries or localize them and append deleted documents. bankId only
        /// sets the amount precision used during localization.
        /// </summary>
        public List<DataAudit> GetChangingForAudit(T requestPipline, bool notAllowLocalization = false, long? bankId = null)
        {
            var currentData = this.CurrentDataForAudit;

            if (currentData == null)
            {
                currentData = new T();
            }

            CompareLogic logic = new CompareLogic();
            // CompareLogic stops after its configured difference limit, so the limit is raised to
            // Int32.MaxValue to report every changed property, including every changed row of a
            // collection.
            logic.Config.MaxDifferences = Int32.MaxValue;
            // Reset before each diff; LocalizationDataAudit repopulates it, and the
            // deleted-document step at the end of this method reads it.
            MerchantDocumentsDeletedForAudit = new List<int>();
            // Object1 is the current data and Object2 the request, so Object1Value becomes the old
            // value and Object2Value the new value in each entry below.
            var orgDifferences = logic.Compare(currentData, requestPipline);

            List<DataAudit> dataAudit = new List<DataAudit>();

            // Two filter sets follow, chosen by environment; they share most rules, but
            // IsForExport, Merchant.IsInvoiceCloud and the account subfields at the end of the
            // first chain are dropped only in the CUBE branch, while ApprovalModuleAccessList is
            // dropped only in the other branch.
            if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.CUBE.ToString())
            {
                // Each paired condition keeps a difference unless it is both inside the named
                // collection and about the named field, by De Morgan's rule; for example
                // MerchantMDRListData[2].Id is dropped while Merchant.Id passes. Contains matches
                // by substring, so the "].Id" rule also removes any field in that collection whose
                // name begins with Id. The plain comparisons drop session, user, password and
                // identifier fields outright.
                var differences = orgDifferences.Differences
                    .Where(s => s.PropertyName != "IsForExport")
                    .Where(s => s.PropertyName != "CurrentUserBankId")
                    .Where(s => s.PropertyName != "SessionId")
                    .Where(s => s.PropertyName != "RegisterUserByMobile")
                    .Where(s => s.PropertyName != "PipelineParentId")
                    .Where(s => s.PropertyName != "Password")
                    .Where(s => s.PropertyName != "CurrentUserId")
                    .Where(s => s.PropertyName != "AuditLogSessionId")
                    .Where(s => s.PropertyName != "RequestIp")
                    .Where(s => s.PropertyName != "UserId")
                //Skip Nulls and empties and 0 For Tokenization
                    .Where(s => s.PropertyName != "TokenizationAccount.Id")
                //Skip Nulls and empties and 0 For mVisa
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.IsMerchant")
                //Skip MerchantMDRListData Data Audit Id and TerminalTypeId , MerchantMDRListData_MerchantSettlement_Id => Id
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMDRListData[") ||
                            !s.PropertyName.Contains("].MerchantSettlement_Id"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMDRListData[") ||
                            !s.PropertyName.Contains("].TerminalTypeId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMDRListData[") ||
                            !s.PropertyName.Contains("].Id"))
                //Skip MerchantMDRExpTemplate Data Audit Id and MerchantSettlementId , MerchantMDRListData_MerchantSettlement_Id => Id
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMDRExpTemplate[") ||
                            !s.PropertyName.Contains("].Id"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExpTemplate[") ||
                            !s.PropertyName.Contains("].MerchantSettlementId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExpTemplate[") ||
                            !s.PropertyName.Contains("].TerminalTypeId"))
                    .Where(s => s.PropertyName != "Merchant.BankMDRTemplateId")
                    .Where(s => s.PropertyName != "Merchant.CreationDate")
                    .Where(s => s.PropertyName != "Merchant.LastUpdateDate")
                    .Where(s => s.PropertyName != "Merchant.Terminals")
                //Skip MerchantMDRExceptional Data Audit Id and CreateDate (Taxi type)
                .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsBinRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].MDRGuid"))
                .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsSeasonalRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsAmountRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsMIDRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsMCCRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].RuleOrder"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].Id"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].CreateDate"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].MerchantMDRExpTemplateId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].TerminalTypeId"))
                    .Where(s => s.PropertyName != "OldPassword")
                    .Where(s => s.PropertyName != "NewPassword")
                    .Where(s => s.PropertyName != "ConfirmPassword")
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].DocumentId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].MerchantRefID"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].CreationDate"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].LastUpdateDate"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].FileName"))
                    .Where(s => s.PropertyName != "Merchant.IsInvoiceCloud")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.BankId")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.mVisaRange")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.mVisaSequence")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.MerchantRefId")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.TerminalNodeId")
                    .Where(s => s.PropertyName != "MerchantWalletAccount.Id")
                    .Where(s => s.PropertyName != "MerchantWalletAccount.IsParent")
                    .Where(s => s.PropertyName != "Merchant.WalletAccountId")
                //Skip MerchantMiGSAccount and MerchantMPGSAccount Data Audit (BankHostId, HostRefId, BankId, HostName, MerchantRefId)
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMiGSAccount[") ||
                            !s.PropertyName.Contains("].BankHostId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMPGSAccount[") ||
                            !s.PropertyName.Contains("].BankHostId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMPGSAccount[") ||
                            !s.PropertyName.Contains("].HostRefId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMPGSAccount[") ||
                            !s.PropertyName.Contains("].BankId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMPGSAccount[") ||
                            !s.PropertyName.Contains("].HostName"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMPGSAccount[") ||
                            !s.PropertyName.Contains("].MerchantRefId"))
                    .Select(s => new DataAudit
                    {
                        FieldName = s.PropertyName,
                        FieldOldValue = s.Object1Value != "(null)" ? s.Object1Value : String.Empty,
                        FieldNewValue = s.Object2Value != "(null)" ? s.Object2Value : String.Empty
                    }).ToList();
                // CompareNetObjects prints a null side as the text "(null)"; the projection turns
                // it into an empty string so that the emptiness filters after the branches treat
                // null and blank alike.
                dataAudit = differences;
            }
            else
            {
                // Same pipeline for other environments, built in two steps: this part covers the
                // session, user, password and MDR exclusions, and the next statement adds
                // document, wallet and tokenization exclusions before projecting to DataAudit.
                // Where is deferred, so nothing runs until ToList in the second step.
                var model = orgDifferences.Differences
                    .Where(s => s.PropertyName != "ApprovalModuleAccessList")
                    .Where(s => s.PropertyName != "CurrentUserBankId")
                    .Where(s => s.PropertyName != "SessionId")
                    .Where(s => s.PropertyName != "RegisterUserByMobile")
                    .Where(s => s.PropertyName != "PipelineParentId")
                    .Where(s => s.PropertyName != "Password")
                    .Where(s => s.PropertyName != "CurrentUserId")
                    .Where(s => s.PropertyName != "AuditLogSessionId")
                    .Where(s => s.PropertyName != "RequestIp")
                    .Where(s => s.PropertyName != "UserId")
                //Skip Nulls and empties and 0 For mVisa
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.IsMerchant")
                //Skip MerchantMDRListData Data Audit Id and TerminalTypeId , MerchantMDRListData_MerchantSettlement_Id => Id
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMDRListData[") ||
                            !s.PropertyName.Contains("].MerchantSettlement_Id"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMDRListData[") ||
                            !s.PropertyName.Contains("].TerminalTypeId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantMDRListData[") ||
                            !s.PropertyName.Contains("].Id"))
                //Skip MerchantMDRExpTemplate Data Audit Id and MerchantSettlementId , MerchantMDRListData_MerchantSettlement_Id => Id
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExpTemplate[") ||
                            !s.PropertyName.Contains("].Id"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExpTemplate[") ||
                            !s.PropertyName.Contains("].MerchantSettlementId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExpTemplate[") ||
                            !s.PropertyName.Contains("].TerminalTypeId"))
                    .Where(s => s.PropertyName != "Merchant.BankMDRTemplateId")
                    .Where(s => s.PropertyName != "Merchant.CreationDate")
                    .Where(s => s.PropertyName != "Merchant.LastUpdateDate")
                    .Where(s => s.PropertyName != "Merchant.Terminals")
                //Skip MerchantMDRExceptional Data Audit Id and CreateDate (Taxi type)
                .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsBinRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].MDRGuid"))
                .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsSeasonalRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsAmountRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsMIDRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].IsMCCRule"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].RuleOrder"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].Id"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains("].CreateDate"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains(
                                "].MerchantMDRExpTemplateId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith(
                                "MerchantMDRExceptional[") ||
                            !s.PropertyName.Contains(
                                "].TerminalTypeId"))
                    .Where(s => s.PropertyName != "OldPassword")
                    .Where(s => s.PropertyName != "NewPassword");
                ;
                // Continues the deferred query from above; the "(null)" conversion matches the
                // first branch, so both branches hand the same value shapes to the pruning below.
                var differences = model
                    .Where(s => s.PropertyName != "ConfirmPassword")
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].DocumentId"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].MerchantRefID"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].CreationDate"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].LastUpdateDate"))
                    .Where(
                        s =>
                            !s.PropertyName.StartsWith("MerchantDocuments[") ||
                            !s.PropertyName.Contains("].FileName"))
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.BankId")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.mVisaRange")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.mVisaSequence")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.MerchantRefId")
                    .Where(s => s.PropertyName != "MerchantmVisaAccount.TerminalNodeId")
                    .Where(s => s.PropertyName != "MerchantWalletAccount.Id")
                    .Where(s => s.PropertyName != "MerchantWalletAccount.IsParent")
                    .Where(s => s.PropertyName != "Merchant.WalletAccountId")
                //Skip Nulls and empties and 0 For Tokenization
                    .Where(s => s.PropertyName != "TokenizationAccount.Id")

                    .Select(s => new DataAudit
                    {
                        FieldName = s.PropertyName,
                        FieldOldValue = s.Object1Value != "(null)" ? s.Object1Value : String.Empty,
                        FieldNewValue = s.Object2Value != "(null)" ? s.Object2Value : String.Empty
                    }).ToList();
                dataAudit = differences;
            }

            // Pruning and the approval-access entry both sit inside this check, so an access-list
            // change alone, with no other field difference, is not recorded.
            if (dataAudit != null && dataAudit.Any())
            {
                // Approve, Complete and Add keep only entries with a non-blank new value, so
                // fields cleared to empty disappear; other actions keep an entry when either side
                // is non-blank. Example: old "A", new "" survives any other action but not an
                // Approve.
                if (PipelineAction == PipelineActions.Approve || PipelineAction == PipelineActions.Complete || PipelineAction == PipelineActions.Add)
                {
                    dataAudit = dataAudit.Where(s => !string.IsNullOrWhiteSpace(s.FieldNewValue)).ToList();
                }
                else
                {
                    dataAudit = dataAudit.Where(s => !string.IsNullOrWhiteSpace(s.FieldNewValue) || !string.IsNullOrWhiteSpace(s.FieldOldValue)).ToList();
                }

                // Coordinates are dropped when the new text is at least 16 characters long and
                // contained in the old text, treating it as a rounding of the same value. Example:
                // old 30.04441960000012, new 30.0444196000001 (16 characters) is removed; a change
                // to 30.05 is kept because it is shorter than 16.
                var lat = dataAudit.FirstOrDefault(s => s.FieldName == "Merchant.Lat");
                if (lat != null && !string.IsNullOrWhiteSpace(lat.FieldOldValue) && !string.IsNullOrWhiteSpace(lat.FieldNewValue)
                    && lat.FieldNewValue.Length >= 16 && lat.FieldOldValue.Contains(lat.FieldNewValue))
                {
                    dataAudit.Remove(lat);
                }

                // Same precision rule for the Merchant.Lang field, removing it when the new text
                // is a long prefix-style match of the old one.
                var lang = dataAudit.FirstOrDefault(s => s.FieldName == "Merchant.Lang");
                if (lang != null && !string.IsNullOrWhiteSpace(lang.FieldOldValue) && !string.IsNullOrWhiteSpace(lang.FieldNewValue)
                    && lang.FieldNewValue.Length >= 16 && lang.FieldOldValue.Contains(lang.FieldNewValue))
                {
                    dataAudit.Remove(lang);
                }

                if (ApprovalModuleAccessListForAudit != null || ApprovalModuleAccessListCurrentForAudit != null)
                {
                    var addApprovalModuleAccessList = true;
                    // The lists count as unchanged only when both exist with equal counts and
                    // every requested name is found in the current list; order does not matter.
                    // Example: current [A,B] with requested [B,A] adds nothing, while requested
                    // [A,C] adds an entry.
                    if (ApprovalModuleAccessListForAudit != null && ApprovalModuleAccessListCurrentForAudit != null && ApprovalModuleAccessListForAudit.Count == ApprovalModuleAccessListCurrentForAudit.Count)
                    {
                        foreach (var item in ApprovalModuleAccessListForAudit)
                        {
                            // The flag turns true at the first requested name missing from the
                            // current list and the loop stops there; if every name is found it
                            // ends false.
                            addApprovalModuleAccessList = !ApprovalModuleAccessListCurrentForAudit.Any(s => s == item);
                            if (addApprovalModuleAccessList)
                            {
                                break;
                            }
                        }
                    }
                    // When only one of the two lists exists, the flag was never cleared, so the
                    // entry is added with the missing side shown empty.
                    if (addApprovalModuleAccessList)
                    {
                        var strOldPermission = String.Empty;
                        var strNewPermission = String.Empty;
                        // A null or empty list is written as an empty string, so granting the
                        // first access shows an empty old value and revoking all access an empty
                        // new value.
                        if (ApprovalModuleAccessListForAudit != null && ApprovalModuleAccessListForAudit.Any())
                        {
                            strNewPermission = string.Join(",", ApprovalModuleAccessListForAudit.ToArray());
                        }
                        if (ApprovalModuleAccessListCurrentForAudit != null && ApprovalModuleAccessListCurrentForAudit.Any())
                        {
                            strOldPermission = string.Join(",", ApprovalModuleAccessListCurrentForAudit.ToArray());
                        }
                        dataAudit.Add(new DataAudit
                        {
                            FieldNewValue = strNewPermission,
                            FieldOldValue = strOldPermission,
                            FieldName = DataAuditFields.ApprovalModuleAccessList
                        });
                    }

                }
            }

            // Raw mode skips localization and the deleted-document entries, returning property
            // paths and stored values exactly as compared and filtered.
            if (notAllowLocalization)
            {
                return dataAudit;
            }

            #region Response Data With Data Audit name And OldValue NewValue .... add bankId

            // Localization mutates the entries in place; for Edit it returns an empty list before
            // any document row is recorded, so that action ends with an empty result.
            var pipelineResult = LocalizationDataAudit(dataAudit, bankId);
            // add for deleted Documents from MerchantDocumentsDeletedForAudit
            if (MerchantDocumentsDeletedForAudit != null && MerchantDocumentsDeletedForAudit.Any())
            {
                if (pipelineResult == null)
                {
                    pipelineResult = new List<DataAudit>();
                }

                // The document rows are read from the request as SaveMerchantReq; the indexes come
                // from MerchantDocuments[n] paths of the same comparison, so each index points at
                // the changed document in that request.
                var reqData = (requestPipline as Common.Message.MerchantMessages.SaveMerchantReq);
                // Distinct collapses repeated indexes so a row yields at most one deletion entry,
                // and rows whose document object is null are skipped.
                foreach (var docIndex in MerchantDocumentsDeletedForAudit.Distinct())
                {
                    var docData = reqData.MerchantDocuments[docIndex];
                    if (docData != null)
                    {
                        // The deletion entry shows the file path as the old value and nothing as
                        // the new; the label numbers rows from 1, so index 0 appears as document
                        // number 1.
                        pipelineResult.Add(new DataAudit
                        {
                            FieldNewValue = string.Empty,
                            FieldOldValue = docData.FilePath,
                            FieldName = $"Merchant Documents number {(docIndex + 1).ToString()}  File Name: [{docData.FileName}] FilePath"
                        });
                    }
                }
            }

            return pipelineResult;

            #endregion
        }

        /// <summary>
        /// Rewrites entries in place: fields named in the DataAuditFields resources get a display
        /// name and a type-specific value conversion, while unmapped indexed collection paths get a
        /// built label. Returns the same list instance except for the Edit action.
        /// </summary>
        private List<DataAudit> LocalizationDataAudit(List<DataAudit> model, long? bankId)
        {
            if (model == null || !model.Any())
            {
                return model;
            }

            // Edit returns a new empty list, so no entry is localized, labelled or recorded as a
            // deleted document for that action.
            if (PipelineAction == PipelineActions.Edit)
            {
                return new List<DataAudit>();
            }

            // Amounts default to 2 decimals; with a bankId, the precision is the decimal fraction
            // of the bank's default currency, read from configuration.
            var precision = 2;
            if (bankId != null)
            {
                precision = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(bankId.Value).ParamValue));
            }

            // Each raw property path is used directly as a resource key; a path with no resource
            // string returns null and goes to the indexed-collection handling further down.
            var resman = new ResourceManager(typeof(DataAuditFields));
            foreach (var item in model)
            {
                string auditName = resman.GetString(item.FieldName);
                if (auditName != null)
                {
                    // From here auditName, the display text, selects the conversion: each branch
                    // compares it to a DataAuditFields value, and a name matching no branch keeps
                    // its raw values.
                    item.FieldName = auditName;
                    long tempId = 0;
                    // Bank ids become bank names; blank, non-numeric, zero, negative or unknown
                    // ids are left as stored. Old and new values are converted independently, a
                    // pattern the following branches repeat.
                    if (auditName == DataAuditFields.BankId.ToString() || auditName == DataAuditFields.Terminal_BankId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            var bank = BankDBHelper.GetBank(tempId);
                            if (bank != null)
                            {
                                item.FieldNewValue = bank.Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var bank = BankDBHelper.GetBank(tempId);
                            if (bank != null)
                            {
                                item.FieldOldValue = bank.Name;
                            }
                        }
                    }
                    else if (auditName == DataAuditFields.Merchant_MerchantId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            // The merchant id is compared as a decimal, so its text may carry a
                            // fraction; flooring drops it, for example "1234.00" becomes "1234". A
                            // non-numeric value makes decimal.Parse throw.
                            item.FieldNewValue = Math.Floor(decimal.Parse(item.FieldNewValue)).ToString();
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = Math.Floor(decimal.Parse(item.FieldOldValue)).ToString();
                        }
                    }
                    else if (auditName == DataAuditFields.UserRole.ToString())
                    {
                        // User roles map from lookup Value to DisplayName through the UserGroup
                        // lookup, fetched again for each matching entry; unmatched values stay
                        // raw.
                        var userGroups = LookupDBHelper.GetLookup(LookupEntities.UserGroup);
                        if (userGroups != null && userGroups.Any())
                        {
                            if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                            {
                                Lookup result = userGroups.FirstOrDefault(s => s.Value == item.FieldNewValue);
                                if (result != null)
                                {
                                    item.FieldNewValue = result.DisplayName;
                                }
                            }

                            if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                            {
                                Lookup result = userGroups.FirstOrDefault(s => s.Value == item.FieldOldValue);
                                if (result != null)
                                {
                                    item.FieldOldValue = result.DisplayName;
                                }
                            }

                        }
                    }
                    else if (auditName == DataAuditFields.Merchant_CountryId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Country ids resolve against the cached country list rather than a
                            // database call; an id not in the cache keeps its number.
                            Country findCountry = CacheManager.Instance.CountryList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (findCountry != null)
                            {
                                item.FieldNewValue = findCountry.Name;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            Country findCountry = CacheManager.Instance.CountryList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (findCountry != null)
                            {
                                item.FieldOldValue = findCountry.Name;
                            }
                        }

                    }
                    else if (auditName == DataAuditFields.Merchant_StateId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // State ids resolve the same way against the cached state list.
                            State getState = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == tempId);
                            if (getState != null)
                            {
                                item.FieldNewValue = getState.Name;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            State getState = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == tempId);
                            if (getState != null)
                            {
                                item.FieldOldValue = getState.Name;
                            }
                        }

                    }
                    else if (auditName == DataAuditFields.AmountTxn.ToString() ||
                             auditName == DataAuditFields.MerchantTransactionLimit_MaxTxnLimit ||
                             auditName == DataAuditFields.MerchantTransactionLimit_MonthlyLimitAmount ||
                             auditName == DataAuditFields.MerchantTransactionLimit_DailyLimitAmount ||
                             auditName == DataAuditFields.MerchantTransactionLimit_MinTxnAmount)
                    {
                        // Any positive amount is reformatted with the bank precision computed
                        // above; zero, negative or unparseable text stays as stored.
                        var temp = 0.0m;
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) &&
                            decimal.TryParse(item.FieldNewValue, out temp) &&
                            temp > 0.0M)
                        {
                            item.FieldNewValue = AmountConverter.FormatAmount(temp, precision);
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) &&
                            decimal.TryParse(item.FieldOldValue, out temp) &&
                            temp > 0.0M)
                        {
                            item.FieldOldValue = AmountConverter.FormatAmount(temp, precision);
                        }
                    }
                    else if (auditName == DataAuditFields.MaxBalanceLimit.ToString())
                    {
                        // MaxBalanceLimit gets the same positive-only amount formatting in its own
                        // branch.
                        var temp = 0.0m;
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) &&
                            decimal.TryParse(item.FieldNewValue, out temp) &&
                            temp > 0.0M)
                        {
                            item.FieldNewValue = AmountConverter.FormatAmount(temp, precision);
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) &&
                            decimal.TryParse(item.FieldOldValue, out temp) &&
                            temp > 0.0M)
                        {
                            item.FieldOldValue = AmountConverter.FormatAmount(temp, precision);
                        }
                    }
                    else if (auditName == DataAuditFields.TerminalNodeId.ToString() || auditName == DataAuditFields.Terminal_DigQRNodeId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Terminal node ids are cast to int for the lookup and shown as
                            // TerminalId-Name when the terminal exists.
                            var terminal = TerminalDBHelper.GetTerminal((int)tempId);
                            if (terminal != null)
                            {
                                item.FieldNewValue = $"{terminal.TerminalId}-{terminal.Name}";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var terminal = TerminalDBHelper.GetTerminal((int)tempId);
                            if (terminal != null)
                            {
                                item.FieldOldValue = $"{terminal.TerminalId}-{terminal.Name}";
                            }
                        }
                    }
                    else if ((auditName == DataAuditFields.MerchantRefId.ToString() || auditName == DataAuditFields.PrimaryMerchantRefId.ToString() || auditName == DataAuditFields.Merchant_MerchantParentId.ToString() || auditName == DataAuditFields.Merchant_AggregatorId.ToString()))
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Merchant reference, primary reference, parent and aggregator ids all
                            // display as MerchantId-MerchantName.
                            var merchant = MerchantDBHelper.GetMerchant(tempId, false);
                            if (merchant != null)
                            {
                                item.FieldNewValue = $"{merchant.MerchantId}-{merchant.MerchantName}";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var merchant = MerchantDBHelper.GetMerchant(tempId, false);
                            if (merchant != null)
                            {
                                item.FieldOldValue = $"{merchant.MerchantId}-{merchant.MerchantName}";
                            }
                        }
                    }
                    else if (auditName == DataAuditFields.Merchant_CategoryCodeId.ToString())
                    {
                        // Category codes have no positive check, so 0 is looked up too; a hit
                        // shows as Id-CatName.
                        int tempIdInt;
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && Int32.TryParse(item.FieldNewValue, out tempIdInt))
                        {
                            var mcc = MerchantCategoryCodeDBHelper.GetMerchantCategoryCode(tempIdInt);
                            if (mcc != null)
                            {
                                item.FieldNewValue = $"{mcc.Id}-{mcc.CatName}";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && Int32.TryParse(item.FieldOldValue, out tempIdInt))
                        {
                            var mcc = MerchantCategoryCodeDBHelper.GetMerchantCategoryCode(tempIdInt);
                            if (mcc != null)
                            {
                                item.FieldOldValue = $"{mcc.Id}-{mcc.CatName}";
                            }
                        }
                    }
                    else if (auditName == DataAuditFields.NotificationMethod.ToString() || auditName == DataAuditFields.MerchantNotificationMethod.ToString())
                    {
                        // Enum.TryParse accepts either a member name or a number, and the value is
                        // rewritten as the member name; a number with no defined member stays
                        // numeric text.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && Enum.TryParse(item.FieldNewValue, out NotificationMethods nEnum))
                        {
                            item.FieldNewValue = nEnum.ToString();
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && Enum.TryParse(item.FieldOldValue, out nEnum))
                        {
                            item.FieldOldValue = nEnum.ToString();
                        }
                    }
                    else if (auditName == DataAuditFields.Terminal_TerminalTypeId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            // Casting a number to an enum succeeds for any value in C#, so an
                            // undefined terminal type id is shown as the number itself.
                            item.FieldNewValue = ((TerminalTypes)tempId).ToString();
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            item.FieldOldValue = ((TerminalTypes)tempId).ToString();
                        }
                    }
                    else if (auditName == DataAuditFields.MerchantBranchId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Branch ids show the branch's MerchantName when the branch exists.
                            var merchantBranch = MerchantBranchDBHelper.GetMerchantBranch(tempId);
                            if (merchantBranch != null)
                            {
                                item.FieldNewValue = merchantBranch.MerchantName;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            var merchantBranch = MerchantBranchDBHelper.GetMerchantBranch(tempId);
                            if (merchantBranch != null)
                            {
                                item.FieldOldValue = merchantBranch.MerchantName;
                            }
                        }
                    }
                    else if (auditName == DataAuditFields.MerchantSettlementData_SettCurrency.ToString() || auditName == DataAuditFields.CurrencyCode.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Currency ids show the cached currency's Describtion text.
                            Currency findCurrency = CacheManager.Instance.CurrencyList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (findCurrency != null)
                            {
                                item.FieldNewValue = findCurrency.Describtion;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            Currency findCurrency = CacheManager.Instance.CurrencyList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (findCurrency != null)
                            {
                                item.FieldOldValue = findCurrency.Describtion;
                            }
                        }

                    }
                    else if (auditName == DataAuditFields.Status.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            item.FieldNewValue = ((UserStatus)tempId).ToString();
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            item.FieldOldValue = ((UserStatus)tempId).ToString();
                        }
                    }
                    else if (auditName == DataAuditFields.MerchantWalletAccount_IdentificationType.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            // Identification type numbers are cast to the enum without a positive
                            // check, so 0 shows as whatever member or number 0 maps to.
                            item.FieldNewValue = ((TahweelConstants.IdentificationType)tempId).ToString();
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            item.FieldOldValue = ((TahweelConstants.IdentificationType)tempId).ToString();
                        }
                    }
                    else if (auditName == DataAuditFields.MerchantWalletAccount_GovernorateId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            // Governorate ids resolve against the cached governorate list by id.
                            Governorate findGovernorate = CacheManager.Instance.GovernorateList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (findGovernorate != null)
                            {
                                item.FieldNewValue = findGovernorate.Name;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            Governorate findGovernorate = CacheManager.Instance.GovernorateList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (findGovernorate != null)
                            {
                                item.FieldOldValue = findGovernorate.Name;
                            }
                        }

                    }
                    else if (auditName == DataAuditFields.MerchantWalletAccount_IssuancePlaceOfficeId.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            IssuancePlaceOffice getIssuancePlaceOffice = CacheManager.Instance.IssuancePlaceOfficeList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (getIssuancePlaceOffice != null)
                            {
                                item.FieldNewValue = getIssuancePlaceOffice.Name;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            IssuancePlaceOffice getIssuancePlaceOffice = CacheManager.Instance.IssuancePlaceOfficeList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (getIssuancePlaceOffice != null)
                            {
                                item.FieldOldValue = getIssuancePlaceOffice.Name;
                            }
                        }
                    }
                    else if (auditName == DataAuditFields.MerchantSettlementData_SettCountry.ToString())
                    {
                        // Settlement country uses the same cached country lookup as the merchant
                        // country.
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId) && tempId > 0)
                        {
                            Country findCountry = CacheManager.Instance.CountryList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (findCountry != null)
                            {
                                item.FieldNewValue = findCountry.Name;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId) && tempId > 0)
                        {
                            Country findCountry = CacheManager.Instance.CountryList
                            .FirstOrDefault(s => s.Id == tempId);
                            if (findCountry != null)
                            {
                                item.FieldOldValue = findCountry.Name;
                            }
                        }

                    }
                    else if (auditName == DataAuditFields.MerchantSettlementData_SettlementAccountType.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            // Account type 0 or below is shown as empty rather than as an enum
                            // name; the tokenization type branch below applies the same rule.
                            if (tempId > 0)
                            {
                                item.FieldNewValue = ((MerchantAccountType)tempId).ToString();
                            }
                            else
                            {
                                item.FieldNewValue = string.Empty;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            if (tempId > 0)
                            {
                                item.FieldOldValue = ((MerchantAccountType)tempId).ToString();
                            }
                            else
                            {
                                item.FieldOldValue = string.Empty;
                            }
                        }
                    }
                    else if (auditName == DataAuditFields.TokenizationAccount_TokenizationType)
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue) && long.TryParse(item.FieldNewValue, out tempId))
                        {
                            if (tempId > 0)
                            {
                                item.FieldNewValue = ((TokenizationType)tempId).ToString();
                            }
                            else
                            {
                                item.FieldNewValue = string.Empty;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue) && long.TryParse(item.FieldOldValue, out tempId))
                        {
                            if (tempId > 0)
                            {
                                item.FieldOldValue = ((TokenizationType)tempId).ToString();
                            }
                            else
                            {
                                item.FieldOldValue = string.Empty;
                            }
                        }
                    }

                    else if (auditName == DataAuditFields.MerchantmVisaAccount_AccountId.ToString()
                             || auditName == DataAuditFields.MerchantmVisaAccount_MerchantAccountId.ToString()
                             || auditName == DataAuditFields.MerchantSettlementData_SettBankAccNumber.ToString()
                             || auditName == DataAuditFields.MerchantMiGSAccount_AMAMerchantId.ToString()
                             || auditName == DataAuditFields.MerchantMiGSAccount_AMAUser.ToString()
                             || auditName == DataAuditFields.MerchantMiGSAccount_AMAPassword.ToString()
                             || auditName == DataAuditFields.MerchantMiGSAccount_AMAAccessCode.ToString()
                             || auditName == DataAuditFields.MerchantMiGSAccount_AMASecretHashKey.ToString()
                             || auditName == DataAuditFields.MerchantMPGSAccount_UserName.ToString()
                             || auditName == DataAuditFields.MerchantMPGSAccount_Password.ToString()
                             || auditName == DataAuditFields.MerchantMPGSAccount_URL.ToString()
                             || auditName == DataAuditFields.MerchantMPGSAccount_MerchantName.ToString()
                             || auditName == DataAuditFields.Merchant_MerchantSecureKey.ToString()
                             || auditName == DataAuditFields.CyberSourceAccount_KeyId.ToString()
                             || auditName == DataAuditFields.CyberSourceAccount_MerchantId.ToString()
                             || auditName == DataAuditFields.CyberSourceAccount_SecretKey.ToString()
                    )
                    {
                        // Credential and account fields are stored encrypted: secret ones are
                        // masked as six asterisks on both sides, so a change is visible without
                        // the value, and the rest are decrypted with the RC4 helper for display.
                        var isSecretField = auditName == DataAuditFields.MerchantMiGSAccount_AMAPassword.ToString()
                             || auditName == DataAuditFields.MerchantMiGSAccount_AMAAccessCode.ToString()
                             || auditName == DataAuditFields.MerchantMiGSAccount_AMASecretHashKey.ToString()
                             || auditName == DataAuditFields.MerchantMPGSAccount_Password.ToString()
                             || auditName == DataAuditFields.Merchant_MerchantSecureKey.ToString()
                             || auditName == DataAuditFields.CyberSourceAccount_SecretKey.ToString();
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            item.FieldNewValue = isSecretField ? "******" : RC4DataEncryption.DecryptData(item.FieldNewValue);
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = isSecretField ? "******" : RC4DataEncryption.DecryptData(item.FieldOldValue);
                        }
                    }
                    else if (auditName == DataAuditFields.Merchant_TermsAndConditions.ToString())
                    {
                        if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                        {
                            // Terms text is RC5-decrypted and then HTML-decoded, so entities such
                            // as &amp; appear as plain characters.
                            item.FieldNewValue = WebUtility.HtmlDecode(RC5DataEncryption.DecryptData(item.FieldNewValue));
                        }

                        if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                        {
                            item.FieldOldValue = WebUtility.HtmlDecode(RC5DataEncryption.DecryptData(item.FieldOldValue));
                        }
                    }
                }
                else
                {
                    // Start MerchantMiGSAccount Data Audit
                    if (item.FieldName.StartsWith("MerchantMiGSAccount["))
                    {
                        // Unmapped indexed paths are parsed as Collection[row].Field: row is the
                        // text inside the first brackets and the field starts two characters after
                        // the closing bracket, skipping "]."; for example
                        // MerchantDocuments[3].IsDeleted gives row "3" and field "IsDeleted".
                        int firstPos = item.FieldName.IndexOf("[") + 1;
                        int lastPos = item.FieldName.IndexOf("]", firstPos);
                        var row = item.FieldName.Substring(firstPos, lastPos - firstPos);
                        var nextFieldNo = item.FieldName.Substring(lastPos + 2);

                        // Only the five listed credential fields are converted, three of them
                        // masked; the others in this collection keep their stored text.
                        if (new string[] { "AMAMerchantId", "AMAUser", "AMAPassword", "AMAAccessCode", "AMASecretHashKey" }.Contains(nextFieldNo))
                        {
                            var isSecretField = nextFieldNo == "AMAPassword" || nextFieldNo == "AMAAccessCode" || nextFieldNo == "AMASecretHashKey";
                            if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                            {
                                item.FieldNewValue = isSecretField ? "******" : RC4DataEncryption.DecryptData(item.FieldNewValue);
                            }

                            if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                            {
                                item.FieldOldValue = isSecretField ? "******" : RC4DataEncryption.DecryptData(item.FieldOldValue);
                            }
                        }
                    }

                    // Start MerchantMPGSAccount Data Audit
                    if (item.FieldName.StartsWith("MerchantMPGSAccount["))
                    {
                        // This if starts a new chain, so a path handled by the block above is
                        // tested again here, but its prefix cannot match any branch of this chain.
                        int firstPos = item.FieldName.IndexOf("[") + 1;
                        int lastPos = item.FieldName.IndexOf("]", firstPos);
                        var row = item.FieldName.Substring(firstPos, lastPos - firstPos);
                        var nextFieldNo = item.FieldName.Substring(lastPos + 2);

                        // For this collection only Password is masked; UserName, URL and
                        // MerchantName are decrypted for display.
                        if (new string[] { "UserName", "Password", "URL", "MerchantName" }.Contains(nextFieldNo))
                        {
                            var isSecretField = nextFieldNo == "Password";
                            if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                            {
                                item.FieldNewValue = isSecretField ? "******" : RC4DataEncryption.DecryptData(item.FieldNewValue);
                            }

                            if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                            {
                                item.FieldOldValue = isSecretField ? "******" : RC4DataEncryption.DecryptData(item.FieldOldValue);
                            }
                        }
                    }
                    // End MerchantMPGSAccount Data Audit
                    else if (item.FieldName.StartsWith("MerchantMDRExpTemplate["))
                    {
                        int firstPos = item.FieldName.IndexOf("[") + 1;
                        int lastPos = item.FieldName.IndexOf("]", firstPos);
                        var row = item.FieldName.Substring(firstPos, lastPos - firstPos);
                        var nextFieldNo = item.FieldName.Substring(lastPos + 2);

                        var intRow = 0;
                        // A row that fails to parse stays 0, so it borrows the labels of the first
                        // row.
                        Int32.TryParse(row, out intRow);

                        var terminalType = String.Empty;
                        if (MDRExceptionalListChannelTemplateForAudit != null && MDRExceptionalListChannelTemplateForAudit.Any())
                        {
                            try
                            {
                                // The label lists are indexed by row; an index past the end throws
                                // inside the try and leaves the label empty, so a new row without
                                // labels still gets an entry.
                                terminalType = MDRExceptionalListChannelTemplateForAudit[intRow];
                            }
                            catch (Exception)
                            {
                                terminalType = String.Empty;
                            }
                        }

                        var terminal = String.Empty;
                        if (MDRExceptionalListTerminalTypeTemplateForAudit != null && MDRExceptionalListTerminalTypeTemplateForAudit.Any())
                        {
                            try
                            {
                                terminal = MDRExceptionalListTerminalTypeTemplateForAudit[intRow];
                            }
                            catch (Exception)
                            {
                                terminal = String.Empty;
                            }
                        }

                        // Unlike exceptional rows, template labels carry no row number and keep
                        // the raw field name. Example: field MDRFlat with terminal label X and
                        // channel label Y becomes "MDR Exp Template X  MDRFlat for Y Channel".
                        item.FieldName = $"MDR Exp Template {terminal}  {nextFieldNo} for {terminalType} Channel";
                        // RuleOrder holds a pipe-separated list of rule numbers, converted to
                        // names by GetRuleOrderName on both sides.
                        if (nextFieldNo == "RuleOrder")
                        {
                            if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                            {
                                item.FieldNewValue = GetRuleOrderName(item.FieldNewValue);
                            }

                            if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                            {
                                item.FieldOldValue = GetRuleOrderName(item.FieldOldValue);
                            }
                        }
                    }
                    // Start MerchantMDRExceptional Data Audit
                    else if (item.FieldName.StartsWith("MerchantMDRExceptional["))
                    {
                        // Exceptional MDR rows are parsed like template rows but labelled from the
                        // non-template channel and terminal lists.
                        int firstPos = item.FieldName.IndexOf("[") + 1;
                        int lastPos = item.FieldName.IndexOf("]", firstPos);
                        var row = item.FieldName.Substring(firstPos, lastPos - firstPos);
                        var nextFieldNo = item.FieldName.Substring(lastPos + 2);

                        var intRow = 0;
                        Int32.TryParse(row, out intRow);

                        var terminalType = String.Empty;
                        if (MDRExceptionalListChannelForAudit != null && MDRExceptionalListChannelForAudit.Any())
                        {
                            try
                            {
                                terminalType = MDRExceptionalListChannelForAudit[intRow];
                            }
                            catch (Exception)
                            {
                                terminalType = String.Empty;
                            }
                        }

                        var terminal = String.Empty;
                        if (MDRExceptionalListTerminalTypeForAudit != null && MDRExceptionalListTerminalTypeForAudit.Any())
                        {
                            try
                            {
                                terminal = MDRExceptionalListTerminalTypeForAudit[intRow];
                            }
                            catch (Exception)
                            {
                                terminal = String.Empty;
                            }
                        }

                        // Rows are shown from 1, and MDRValue and MDRFlat are renamed Percent and
                        // Flat. Example: MerchantMDRExceptional[0].MDRValue with empty label lists
                        // becomes "Merchant MDR Exceptional  number 1 field Percent for  Channel".
                        item.FieldName = $"Merchant MDR Exceptional {terminal} number {intRow + 1} field {(nextFieldNo == "MDRValue" ? "Percent" : (nextFieldNo == "MDRFlat" ? "Flat" : nextFieldNo))} for {terminalType} Channel";
                        if (nextFieldNo == "RuleOrder")
                        {
                            if (!string.IsNullOrWhiteSpace(item.FieldNewValue))
                            {
                                item.FieldNewValue = GetRuleOrderName(item.FieldNewValue);
                            }

                            if (!string.IsNullOrWhiteSpace(item.FieldOldValue))
                            {
                                item.FieldOldValue = GetRuleOrderName(item.FieldOldValue);
                            }
                        }
                    }
                    // End MerchantMDRExceptional Data Audit
                    // Start MerchantMDRListData Data Audit
                    else if (item.FieldName.StartsWith("MerchantMDRListData["))
                    {
                        int firstPos = item.FieldName.IndexOf("[") + 1;
                        int lastPos = item.FieldName.IndexOf("]", firstPos);
                        var row = item.FieldName.Substring(firstPos, lastPos - firstPos);
                        var nextFieldNo = item.FieldName.Substring(lastPos + 2);

                        var intRow = 0;
                        Int32.TryParse(row, out intRow);

                        var terminalType = default(TerminalTypes);
                        // MDR list rows form a fixed 4 by 4 grid: the row divided by four picks
                        // the terminal type and the remainder picks the card type. Example: row 6
                        // is the static QR type with the POS entry, and row 13 the POS terminal
                        // type with the Debit entry.
                        if (intRow >= 0 && intRow <= 3)
                        {
                            terminalType = TerminalTypes.EcommerceDynamicQR;
                        }
                        else if (intRow >= 4 && intRow <= 7)
                        {
                            terminalType = TerminalTypes.EcommerceStaticQR;
                        }
                        else if (intRow >= 8 && intRow <= 11)
                        {
                            terminalType = TerminalTypes.EcommerceMonthly;
                        }
                        else if (intRow >= 12 && intRow <= 15)
                        {
                            terminalType = TerminalTypes.EcommercePOS;
                        }


                        // Rows outside 0 to 15 match no range or case and keep the default value
                        // of both enums in the label.
                        var terminal = default(MDRTypes);
                        switch (intRow)
                        {
                            case 0:
                            case 4:
                            case 8:
                            case 12:
                                terminal = MDRTypes.Credit;
                                break;
                            case 1:
                            case 5:
                            case 9:
                            case 13:
                                terminal = MDRTypes.Debit;
                                break;
                            case 2:
                            case 6:
                            case 10:
                            case 14:
                                terminal = MDRTypes.POS;
                                break;
                            case 3:
                            case 7:
                            case 11:
                            case 15:
                                terminal = MDRTypes.EDL;
                                break;
                        }

                        // Example: MerchantMDRListData[5].MDRFlat becomes "Merchant MDR
                        // EcommerceStaticQR field Flat for Debit Channel".
                        item.FieldName = $"Merchant MDR  {terminalType.ToString()} field {(nextFieldNo == "MDRValue" ? "Percent" : (nextFieldNo == "MDRFlat" ? "Flat" : nextFieldNo))} for {terminal.ToString()} Channel";
                    }
                    // End MerchantMDRListData Data Audit
                    // Start MerchantDocuments Data Audit
                    else if (item.FieldName.StartsWith("MerchantDocuments["))
                    {
                        int firstPos = item.FieldName.IndexOf("[") + 1;
                        int lastPos = item.FieldName.IndexOf("]", firstPos);
                        var row = item.FieldName.Substring(firstPos, lastPos - firstPos);
                        var nextFieldNo = item.FieldName.Substring(lastPos + 2);

                        var intRow = 0;
                        Int32.TryParse(row, out intRow);

                        // terminalType holds the file-name part of the label here, empty when the
                        // name list lacks the row.
                        var terminalType = String.Empty;
                        if (MerchantDocumentsListForAudit != null && MerchantDocumentsListForAudit.Any())
                        {
                            try
                            {
                                terminalType = $"File Name: [{MerchantDocumentsListForAudit[intRow]}]";
                            }
                            catch (Exception)
                            {
                                terminalType = String.Empty;
                            }
                        }

                        // Recording the row lets GetChangingForAudit add the file-path entry after
                        // this method returns; GetChangingForAudit creates the list before calling
                        // this private method.
                        if (!string.IsNullOrWhiteSpace(nextFieldNo) && nextFieldNo == "IsDeleted")
                        {
                            MerchantDocumentsDeletedForAudit.Add(intRow);
                        }

                        // Example: a deleted second document named x is labelled "Merchant
                        // Documents number 2 File Name: [x] Field Name: IsDeleted".
                        item.FieldName = $"Merchant Documents number {(intRow + 1)} {terminalType} Field Name: {nextFieldNo}";
                    }
                    // End MerchantDocuments Data Audit
                }
            }

            #endregion

            // Returns the list instance that was passed in, now holding display names and display
            // values.
            return model;
        }

        /// <summary>
        /// Turns a pipe-separated rule list into names, each preceded by "&gt;&gt;&gt;". Example:
        /// "2|1|" yields "&gt;&gt;&gt;" plus the name of rule 2 followed by "&gt;&gt;&gt;" plus the
        /// name of rule 1, skipping the trailing empty piece. A non-numeric piece makes int.Parse
        /// throw, and an undefined number prints as digits.
        /// </summary>
        public string GetRuleOrderName(string value)
        {
            var terminalTypes = String.Empty;
            if (!string.IsNullOrWhiteSpace(value))
            {
                var lst = value.Split('|').Where(s => s != "").Select(int.Parse).ToList();
                if (lst != null && lst.Any())
                {
                    foreach (var index in lst)
                    {
                        terminalTypes += ">>>" + (MDRExpRules)index;
                    }
                }
            }

            return terminalTypes;
        }

        #endregion

        #region Store Transaction 

        /// <summary>
        /// Saves a cash transaction and returns its new id. For any type other than SaleSVA, the
        /// shadow balance limit is checked first and may throw before anything is stored, and the
        /// shadow balance is updated after the save using the new id. The amount is stored exactly
        /// as passed.
        /// </summary>
        protected long StoreCashTransaction(long amountInPiasters, Merchant merchant, Terminal terminal, string receiptToken = null, string mobileNo = null, string extraInformation = null, string invoiceNumber = null, string systemTraceNr = null, string orderId = null, string email = null, string externalReceiptNo = null, TransactionTypeLookup transactionType = TransactionTypeLookup.SaleSVA, string merchantReference = null, int currencyId = 818)
        {
            #region Shadow_Balance Check Max Transaction and Max Balance

            if (transactionType != TransactionTypeLookup.SaleSVA)
            {
                this.ShadowBalanceCheckLimit(merchant,
                    amountInPiasters.ToString(),
                    null,
                    null,
                    terminal.TerminalId.ToString(),
                    transactionType);
            }

            #endregion

            if (string.IsNullOrWhiteSpace(receiptToken))
            {
                // A missing receipt token gets a fresh GUID in N format, 32 hex digits without
                // hyphens.
                receiptToken = Guid.NewGuid().ToString("N");
            }

            var transaction = new Common.DbPropertyLayer.Transaction();
            // In the IBCUBE environment the date follows the bank's configured UTC offset from
            // GetDateTimeZone; elsewhere it is server local time.
            transaction.Date = Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.IBCUBE.ToString() ? GetDateTimeZone(null, merchant.BankId) : DateTime.Now;
            transaction.Amount = amountInPiasters;
            transaction.MerchantId = merchant.MerchantId;
            transaction.MerchantRefId = merchant.MerchantRefId;
            transaction.TerminalId = terminal.TerminalId;
            transaction.TerminalNodeId = terminal.NodeId;
            transaction.CurrencyId = Convert.ToInt16(currencyId);//818 - EGP
            transaction.ResponseCode = 0;
            transaction.Mobile = mobileNo;
            transaction.Email = email;
            transaction.OrderId = orderId;
            transaction.TxnTypeId = (int)transactionType;
            transaction.ReceiptToken = receiptToken;
            transaction.ExtraInformation = extraInformation;
            transaction.InvoiceNumber = invoiceNumber;
            // System.Random is not thread-safe and this instance is static and shared, so draws
            // are serialized; D6 pads to six digits, for example 4217 becomes "004217".
            lock (random)
            {
                transaction.AuthCode = random.Next(0, 1000000).ToString("D6");
            }
            transaction.URN = merchantReference;
            // When a node has several terminal-merchant rows only the first supplies the branch;
            // with none, the branch stays unset.
            var terminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId)
                .FirstOrDefault();

            if (terminalMerchant != null)
            {
                transaction.MerchantBranchId = terminalMerchant.MerchantBranchId;
            }

            // Without an external receipt number or STAN from the caller, both fall back to the
            // generated auth code.
            transaction.ExternalReceiptNo = !string.IsNullOrWhiteSpace(externalReceiptNo) ? externalReceiptNo
                : transaction.AuthCode;

            transaction.STAN = !string.IsNullOrWhiteSpace(systemTraceNr) ? systemTraceNr
                : transaction.AuthCode;

            // The saved id is written back to the transaction and also used as the reference for
            // the shadow balance update below.
            var id = transaction.ID = TransactionDBHelper.SaveTransaction(transaction);

            #region Shadow_Balance Success

            if (transactionType != TransactionTypeLookup.SaleSVA)
            {
                this.ShadowBalanceSuccess(
                    merchant,
                    amountInPiasters.ToString(),
                    null,
                    null,
                    terminal.TerminalId.ToString(),
                    transactionType,
                    transaction,
                    id
                );
            }


            #endregion

            return id;
        }

        /// <summary>
        /// check balance for Shadow Wallet
        /// </summary>
        /// <param name="transactionMerchant"></param>
        /// <param name="amountTrxn"></param>
        /// <param name="feeAmount"></param>
        /// <param name="tipAmount"></param>
        /// <param name="terminalId"></param>
        /// <param name="txnTypeId"></param>
        private void ShadowBalanceCheckLimit(
            Merchant transactionMerchant,
            string amountTrxn,
            string feeAmount,
            string tipAmount,
            string terminalId,
            TransactionTypeLookup txnTypeId
        )
        {
            // Checks amount and balance limits with fee and tip left null; a failed check throws a
            // business exception carrying the service's own message, so StoreCashTransaction saves
            // nothing.
            var validateShadowBalance = new ValidateShadowBalance();
            var shadowRes = validateShadowBalance.ShadowBalanceCheckLimit(
                new ValidateShadowBalanceReq
                {
                    CurrentMerchant = transactionMerchant,
                    TxnAmount = amountTrxn,
                    FeeAmount = feeAmount,
                    TipAmount = tipAmount,
                    TerminalId = terminalId,
                    TxnTypeId = (int)txnTypeId,
                },
                false,
                false
            );

            if (!shadowRes.Success)
            {
                throw new SOLRANEXBusinessException(shadowRes.ErrorMessage);
            }
        }

        /// <summary>
        /// update Shadow Wallet balance
        /// </summary>
        /// <param name="transactionMerchant"></param>
        /// <param name="amountTrxn"></param>
        /// <param name="feeAmount"></param>
        /// <param name="tipAmount"></param>
        /// <param name="terminalId"></param>
        /// <param name="txnTypeId"></param>
        private void ShadowBalanceSuccess(
            Merchant transactionMerchant,
            string amountTrxn,
            string feeAmount,
            string tipAmount,
            string terminalId,
            TransactionTypeLookup txnTypeId,
            Common.DbPropertyLayer.Transaction currentTransaction,
            long braroNiaRefNo
            )
        {

            #region Call Validate Shadow Balance Service

            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();

            AMSService amsService = new AMSService();
            // The MDR value is fetched by the saved transaction id, so this must run after the
            // transaction is stored.
            var mdrValue = amsService.GetMDRValue(braroNiaRefNo, null);

            // Net settlement is computed from type, amount, tip, fee, acquirer fees and MDR; empty
            // amount strings count as 0, which covers the null fee and tip that
            // StoreCashTransaction passes.
            var netAmount = TransactionManager.CalcNetSettlement((int)txnTypeId,
                Convert.ToDecimal(string.IsNullOrEmpty(amountTrxn) ? "0" : amountTrxn),
                Convert.ToDecimal(string.IsNullOrEmpty(tipAmount) ? "0" : tipAmount),
                Convert.ToDecimal(string.IsNullOrEmpty(feeAmount) ? "0" : feeAmount),
                amsService.GetAcquirerFees(Convert.ToDecimal(string.IsNullOrEmpty(amountTrxn) ? "0" : amountTrxn), transactionMerchant.MerchantRefId, transactionMerchant.BankId, (int)txnTypeId, currentTransaction.CurrencyId),
                mdrValue,
                transactionMerchant.BankId.GetValueOrDefault());

            // Posts the balance update with the computed net amount, the MDR value and the saved
            // transaction with its currency.
            validateShadowBalance.ShadowBalanceSuccess(new ValidateShadowBalanceReq
            {
                CurrentMerchant = transactionMerchant,
                FeeAmount = feeAmount,
                TxnAmount = amountTrxn,
                TrxnId = braroNiaRefNo,
                TerminalId = terminalId,
                TxnTypeId = (int)txnTypeId,
                TipAmount = tipAmount,
                NetAmount = netAmount,
                MDRValue = mdrValue,
                Transaction = currentTransaction,
                CurrencyId = currentTransaction.CurrencyId
            }, false);

            #endregion
        }

        #endregion


        #region Send Email/ Sms Sync/ASync

        /// <summary>
        /// Queues the email as a background job; attachments are serialized to JSON first because
        /// the job stores its call arguments, and SendEmailWithAttachment rebuilds them when the
        /// job runs. Failures surface only inside the job, where SendEmail logs them and returns
        /// false.
        /// </summary>
        public static void SendEmailAsync(string emailTo, string subject, string messageBody, bool isBodyHtml = true,
            List<MailDocument> attachments = null, string fromAddress = null, long? bankId = null, LinkedResource linkedResource = null, bool addFooterText = true, BankNotificationModel bankNotificationModel = null)
        {
            var serializedContents = JsonConvert.SerializeObject(attachments);

            BackgroundJob.Enqueue(() => SendEmailWithAttachment(emailTo, subject, messageBody, isBodyHtml, serializedContents, fromAddress, bankId, linkedResource, addFooterText, bankNotificationModel));
        }

        /// <summary>
        /// Sends one email and reports success as a bool: through the bank notification host when
        /// the bank has one and SMTP is not allowed, through SMTP otherwise. All exceptions,
        /// including the missing-recipient and missing-body checks, are caught, logged with the
        /// recipient's domain and returned as false.
        /// </summary>
        public static bool SendEmail(
            string emailTo,
            string subject,
            string messageBody,
            bool isBodyHtml = true,
            List<Attachment> attachments = null,
            string fromAddress = null,
            long? bankId = null,
            LinkedResource linkedResource = null, bool addFooterText = true,
            BankNotificationModel bankNotificationModel = null, bool isUserCreation = false
            )
        {
            try
            {
                var bankConfig = CacheManager.Instance.GetBankConfiguration(bankId.GetValueOrDefault());
                // With a notification host configured and SMTP disallowed, SMTP is never used: the
                // result is false unless the bank notification host accepts the message.
                if (bankConfig != null && bankConfig.HostRefIdForNotification > 0 && !bankConfig.AllowSendEmailUsingSMTP)
                {
                    // Needs both a notification model and a bank id; without either the method
                    // returns false without sending anything.
                    if (bankNotificationModel != null && bankId != null)
                    {
                        var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(s => s.HostRefId == bankConfig.HostRefIdForNotification.Value);
                        if (host != null && host.MessageFormat == MessageFormat.BankNotification)
                        {
                            // Amount text is normalised through decimal with blank sent as "0",
                            // and the transaction time is formatted day-first on a 24-hour clock,
                            // or left null when it is DateTime.MinValue.
                            var req = new SharedReq
                            {
                                TranCode = ((int)BankNotificationType.Email).ToString(),
                                TransactionAmount = string.IsNullOrWhiteSpace(bankNotificationModel?.TransactionAmount) ? "0" : Convert.ToDecimal(bankNotificationModel?.TransactionAmount).ToString(),
                                MerchantName = bankNotificationModel.MerchantName,
                                MerchantId = bankNotificationModel.MerchantId,
                                TerminalId = bankNotificationModel.TerminalId,
                                AccessKey = AccessKey.Email,
                                SrcAccount = emailTo,
                                Message = messageBody,
                                Action = bankNotificationModel.Action,
                                HostRefId = bankNotificationModel.HostRefId,
                                ExternalReceiptNo = bankNotificationModel.ExternalReceiptNo,
                                TransactionId = bankNotificationModel.TransactionId,
                                MaskCard = bankNotificationModel.MaskCard,
                                CardHolderName = bankNotificationModel.CardHolderName,
                                TransactionDateTime = bankNotificationModel.TransactionDateTime != DateTime.MinValue ? bankNotificationModel.TransactionDateTime.ToString("dd-MM-yyyy HH:mm:ss") : null,
                                PayLinkUrl = bankNotificationModel.PayLinkUrl,
                                UserName = bankNotificationModel.UserName,
                                Password = bankNotificationModel.Password,
                                SupportTicketMessage = bankNotificationModel.SupportTicketMessage,
                                PayerName = bankNotificationModel.PayerName,
                                MerchantMessage = bankNotificationModel.MerchantMessage,
                                GeneratedOTP = bankNotificationModel.GeneratedOtp
                            };

                            // The adapter for the host's type and format converts an empty
                            // transaction request into the host's external message, with the
                            // notification data carried in AdditionalData.
                            MessagesAdapter messagesAdapter = MessagesAdapter.CreateAdapter(host.MessageType, host.MessageFormat);
                            messagesAdapter.AdditionalData = req;
                            var externalRequest = messagesAdapter.ConvertToExternalRequest(new Common.Message.CubeMessages.ExecuteTransactionReq(), host.MessageFormat);
                            var hblConf = new SOLRANEX.HostsCommunicatorEngine.HBLConfigurations
                            {
                                MerchantRefId = bankNotificationModel?.MerchantRefId,
                                TerminalNodeId = bankNotificationModel?.TerminalNodeId,

                            };
                            var hostResponse = host.SendMessage(externalRequest, hblConf);
                            if (hostResponse != null)
                            {
                                var notificationRes = (SendBankNotificationRes)hostResponse;
                                // Success requires a response whose ResponseCode is the text "0";
                                // a null host response or any other code ends in false.
                                return (notificationRes != null && notificationRes.Response != null && notificationRes.Response.ResponseCode == "0");
                            }
                        }
                    }
                    return false;
                }

                // SMTP settings are read per bank; a non-numeric port makes Convert.ToInt32 throw,
                // which is caught below and returns false.
                var smtpHost = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailSMTPHost, bankId);
                var smtpPort = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailSMTPPort, bankId));
                var smtpClient = new SmtpClient(smtpHost, smtpPort);
                var smtpUserName = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailsmtpUserName, bankId);
                var smtpPassword = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailsmtpPassword, bankId);
                var enableSSL = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.SendEmailWithEnableSSL, bankId);

                // Credentials and the SSL flag are applied only when a user name is configured;
                // without one the client keeps its defaults.
                if (!string.IsNullOrEmpty(smtpUserName))
                {
                    NetworkCredential networkCredential = new NetworkCredential(smtpUserName, smtpPassword);
                    smtpClient.Credentials = networkCredential;
                    smtpClient.EnableSsl = Convert.ToBoolean(enableSSL);
                }

                // The sender falls back first to FromAddress, then to MailFrom, both read for the
                // bank.
                if (string.IsNullOrEmpty(fromAddress))
                {
                    fromAddress = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.FromAddress, bankId);
                }

                if (string.IsNullOrEmpty(fromAddress))
                {
                    fromAddress = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MailFrom, bankId);
                }

                // These checks throw inside the try, so the caller sees false and a log entry
                // rather than an exception.
                if (string.IsNullOrEmpty(emailTo) || string.IsNullOrEmpty(emailTo.Trim()))
                {
                    throw new SOLRANEXSystemException(MwServerConstants.EmailToMissing);
                }

                if (string.IsNullOrEmpty(messageBody) || string.IsNullOrEmpty(messageBody.Trim()))
                {
                    throw new SOLRANEXSystemException(MwServerConstants.MessageBodyMissing);
                }

                // The footer is chosen by the MailPoweredBy resource, compared without case
                // against two PoweredBy names; any other value appends a generic thanks line
                // naming that resource value.
                if (addFooterText)
                {
                    if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.MailPoweredBy.ToLower() == PoweredBy.BraroNia.ToString().ToLower())
                    {
                        messageBody += @"<br/>Thank you for using BraroNia Payment Services<br/><a href='http://braronia.io/'>BraroNia.io</a><br/>";
                    }
                    else if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.MailPoweredBy.ToLower() == PoweredBy.ZALVOZO.ToString().ToLower())
                    {
                        messageBody += @"<br/><br/>ZALVOZOPay © Northwind Lending Group.<br/> This service is Powered by <a href='http://braronia.io/'>BraroNia.io</a><br/>";
                    }
                    else
                    {
                        messageBody += @"<br/>Thanks,<br/><br/> Powered by " + Common.Constants.Resources.SOLRANEX_App_GlobalResources.MailPoweredBy;
                    }
                }

                // Recipients are split on semicolons with empty parts dropped; the first goes in
                // To and the rest in CC. Example: "first;;second" sends to first with second
                // copied. A string of only semicolons leaves no first entry, and the indexing
                // throws, which is caught.
                var emailToLst = emailTo.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                var mailMessage = new MailMessage(fromAddress, emailToLst[0], subject, messageBody);

                mailMessage.IsBodyHtml = isBodyHtml;

                if (emailToLst.Length > 1)
                {
                    for (int i = 1; i < emailToLst.Length; i++)
                    {
                        mailMessage.CC.Add(emailToLst[i]);
                    }
                }

                if (attachments != null && attachments.Any())
                {
                    mailMessage.Attachments.AddRange(attachments);
                }

                if (linkedResource != null)
                {
                    // The HTML alternate view is built from the body after the footer was
                    // appended, so the inline linked resource and the footer both appear in it.
                    var alternateView = AlternateView.CreateAlternateViewFromString(messageBody, null, "text/html");
                    alternateView.LinkedResources.Add(linkedResource);
                    mailMessage.AlternateViews.Add(alternateView);
                }

                // Send is synchronous, so a delivery error throws here and is logged by the catch
                // below.
                smtpClient.Send(mailMessage);

                return true;
            }
            catch (Exception ex)
            {
                // Only the domain part after the first @ is added to the log text, not the full
                // recipient.
                var msg = ex.Message;
                if (!string.IsNullOrWhiteSpace(emailTo) && emailTo.Contains("@"))
                {
                    msg += " -- Domain: " + emailTo.Split('@')[1];
                }

                LogManager.LogException(msg, ex, 0, null);

                return false;
            }
        }


        /// <summary>
        /// Runs inside the background job: rebuilds attachments from the JSON, then delegates to
        /// SendEmail and ignores its result. A null attachment list was serialized as the JSON
        /// literal null, deserializes to null and gives no attachments.
        /// </summary>
        public static void SendEmailWithAttachment(string emailTo, string subject, string messageBody, bool isBodyHtml = true,
            string serializedContents = null, string fromAddress = null, long? bankId = null, LinkedResource linkedResource = null, bool addFooterText = true, BankNotificationModel bankNotificationModel = null)
        {
            List<Attachment> attachments = new List<Attachment>();
            var lstMailDocument = JsonConvert.DeserializeObject<List<MailDocument>>(serializedContents);
            if (lstMailDocument != null && lstMailDocument.Any())
            {
                foreach (var item in lstMailDocument)
                {
                    // Each document becomes an octet-stream attachment whose displayed name is its
                    // FileName.
                    var att = new Attachment(item.File, MediaTypeNames.Application.Octet);
                    att.ContentDisposition.FileName = item.FileName;
                    attachments.Add(att);
                }
            }

            SendEmail(emailTo, subject, messageBody, isBodyHtml, attachments, fromAddress, bankId, linkedResource, addFooterText, bankNotificationModel);
        }

        /// <summary>
        /// Current SMS provider, shared by all instances and threads; SendSms sets it to null and
        /// lets Instance choose again under _smsLock.
        /// </summary>
        private static ISms _instance = null;

        private static readonly object _smsLock = new object();

        /// <summary>
        /// Forces a provider for a given enum value; several values share a class and unlisted
        /// values get the default provider. SendSms clears the field before each send, so this
        /// choice lasts only until the next SendSms call.
        /// </summary>
        public static void ActivateSmsApi(SMSAPIType apiToActivate)
        {
            switch (apiToActivate)
            {
                case SMSAPIType.IVas:
                    _instance = new IvasSmsManager();
                    break;
                case SMSAPIType.Twilio:
                    _instance = new TwilioSmsManager();
                    break;
                case SMSAPIType.PayfortSms:
                    _instance = new IvasSmsManager();
                    break;
                case SMSAPIType.SMTC:
                    _instance = new SmartSMSGatewayManager();
                    break;
                case (SMSAPIType.BankNotificationSMSManager):
                    _instance = new BankNotificationSMSManager();
                    break;
                case (SMSAPIType.TwilioRest):
                    _instance = new BankNotificationSMSManager();
                    break;
                default:
                    _instance = new IvasSmsManager();
                    break;
            }
        }

        /// <summary>
        /// Clears the provider so the next Instance read selects one from configuration.
        /// </summary>
        public static void ResetSmsApi()
        {
            _instance = null;
        }

        /// <summary>
        /// Picks a provider in two steps: when none is set, the ActiveSMSApi name selects one
        /// case-insensitively, with a blank or unknown name getting the fallback manager; then, if
        /// BankId is set and the bank's notification host has either bank-notification format, the
        /// bank notification manager replaces whatever was chosen.
        /// </summary>
        private static ISms Instance
        {
            get
            {
                if (_instance == null)
                {
                    if (!String.IsNullOrWhiteSpace(ActiveSMSApi))
                    {
                        if (SMSAPIType.IVas.ToString().Equals(ActiveSMSApi, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _instance = new IvasSmsManager();
                        }
                        else if (SMSAPIType.Twilio.ToString().Equals(ActiveSMSApi, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _instance = new TwilioSmsManager();
                        }
                        else if (SMSAPIType.UPG.ToString().Equals(ActiveSMSApi, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _instance = new UpgSmsManager();
                        }
                        else if (SMSAPIType.SMTC.ToString().Equals(ActiveSMSApi, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _instance = new SmartSMSGatewayManager();
                        }
                        else if (SMSAPIType.BankNotificationSMSManager.ToString().Equals(ActiveSMSApi, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _instance = new BankNotificationSMSManager();
                        }
                        else if (SMSAPIType.TwilioRest.ToString().Equals(ActiveSMSApi, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _instance = new BankNotificationSMSManager();
                        }
                        else if (SMSAPIType.NPG.ToString().Equals(ActiveSMSApi, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _instance = new NPGSMSManager();
                        }
                        else
                        {
                            _instance = new VodafoneSmsManager();
                        }
                    }
                    else
                    {
                        _instance = new VodafoneSmsManager();
                    }

                }

                // This override runs on every read of Instance, not only when the provider was
                // empty, so the bank's notification host wins over any configured or activated
                // provider.
                if (BankId != null)
                {
                    var bankConf = CacheManager.Instance.GetBankConfiguration(BankId.GetValueOrDefault());

                    if (bankConf != null)
                    {
                        if (bankConf.HostRefIdForNotification != null)
                        {
                            // The notification host is matched by HostRefId in the loaded host
                            // list; no match, or a host of another format, leaves the earlier
                            // choice.
                            var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(s => s.HostRefId == bankConf.HostRefIdForNotification.GetValueOrDefault());
                            if (host != null && (host.MessageFormat == MessageFormat.BankNotification || host.MessageFormat == MessageFormat.VisaBankNotification))
                            {
                                _instance = new BankNotificationSMSManager();
                            }
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Routing flag set by SendSms from WillSendFromBankApi; it decides whether ActiveSMSApi
        /// reads the global or the bank-specific setting.
        /// </summary>
        private static bool _willSendFromBankApi = false;

        /// <summary>
        /// Decides whether SMS settings are read per bank. It returns true when the bank has a
        /// notification host id above 0 and its ActiveSMSApi names the bank notification manager;
        /// otherwise it returns false only when the setting equals Default, so a blank setting or
        /// any other provider name gives true. Example: "default" in any case gives false.
        /// </summary>
        public static bool WillSendFromBankApi(long? bankId)
        {
            string activeSMSApi = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi, bankId);
            if (bankId != null)
            {
                BankConfiguration conf = CacheManager.Instance.GetBankConfiguration(bankId.GetValueOrDefault());
                if (conf != null)
                {
                    if (conf.HostRefIdForNotification.GetValueOrDefault() > 0)
                    {
                        if (SMSAPIType.BankNotificationSMSManager.ToString().Equals(activeSMSApi, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            if (SMSAPIType.Default.ToString().Equals(activeSMSApi, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Bank id for the SMS being sent; set by SendSms inside the lock and by SendSmsAsync when
        /// queuing, and read by Instance and ActiveSMSApi.
        /// </summary>
        private static long? BankId { get; set; }

        /// <summary>
        /// Without bank routing the global ActiveSMSApi setting is used; with it, the value
        /// configured for BankId.
        /// </summary>
        private static string ActiveSMSApi
        {
            get
            {
                if (!_willSendFromBankApi)
                {
                    return SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi);
                }

                return SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi, BankId);
            }
        }


        /// <summary>
        /// Sends one SMS synchronously. Inside the lock it clears the provider, stores the bank id,
        /// computes the routing flag and lets Instance choose a provider, so selection and sending
        /// for one message run together. Exceptions are logged and rethrown to the caller.
        /// </summary>
        public static bool SendSms(
            string toMobileNumber,
            string smsMessage,
            string logMessage,
            long communicationLogId = 0,
            long? bankId = null,
            BankNotificationModel bankNotificationModel = null)
        {
            try
            {
                lock (_smsLock)
                {
                    _instance = null;
                    BankId = bankId;
                    _willSendFromBankApi = WillSendFromBankApi(bankId);
                    return Instance.SendSms(toMobileNumber, smsMessage, logMessage, communicationLogId, bankId, bankNotificationModel);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0, null);
                throw ex;
            }
        }

        /// <summary>
        /// Queues SendSms as a background job with the bank id as an argument, so the job sets
        /// BankId itself when it runs; the assignment here only changes static state in the queuing
        /// process.
        /// </summary>
        public static void SendSmsAsync(
            string toMobileNumber,
            string smsMessage,
            string logMessage,
            long communicationLogId = 0,
            long? bankId = null,
            BankNotificationModel bankNotificationModel = null)
        {
            BankId = bankId;
            BackgroundJob.Enqueue(() =>
                SendSms(
                    toMobileNumber,
                    smsMessage,
                    logMessage,
                    communicationLogId,
                    bankId,
                    bankNotificationModel
                    )
            );
        }

        /// <summary>
        /// Instance shortcut: the log text defaults to the message itself when no originalMessage
        /// is given, and communication log id 0 is passed.
        /// </summary>
        protected bool SendSms(string mobiles, string message, long? bankId = null, BankNotificationModel bankNotificationModel = null, string originalMessage = null)
        {
            return SendSms(mobiles, message, originalMessage ?? message, 0, bankId, bankNotificationModel);
        }

        /// <summary>
        /// Shortcut for an HTML email with footer, default sender and no attachments, returning
        /// SendEmail's success flag.
        /// </summary>
        protected bool SendEmail(string to, string subject, string body, long? bankId = null, BankNotificationModel bankNotificationModel = null)
        {
            return SendEmail(to, subject, body, true, null, null, bankId, null, true, bankNotificationModel);
        }

        /// <summary>
        /// Sends a transaction notice to the bank's notification host; nothing is sent unless the
        /// merchant is non-null, the bank has a notification host id above 0 and that host uses the
        /// BankNotification format. The host response is not examined.
        /// </summary>
        public static void SendTransactionBankNotification(Merchant merchant, Terminal terminal, string txnAmount, string externalReceiptNo, string action)
        {
            if (merchant != null)
            {
                var bankConfig = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
                if (bankConfig != null && bankConfig.HostRefIdForNotification > 0)
                {
                    var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(s => s.HostRefId == bankConfig.HostRefIdForNotification.Value);
                    if (host != null && host.MessageFormat == MessageFormat.BankNotification)
                    {
                        var req = new SharedReq
                        {
                            TranCode = ((int)BankNotificationType.TransactionNotification).ToString(),
                            TransactionAmount = txnAmount,
                            MerchantName = merchant?.MerchantName,
                            MerchantId = merchant?.MerchantId.ToString(),
                            TerminalId = terminal?.TerminalId.ToString(),
                            ExternalReceiptNo = externalReceiptNo,
                            Action = action
                        };

                        MessagesAdapter messagesAdapter = MessagesAdapter.CreateAdapter(host.MessageType, host.MessageFormat);
                        messagesAdapter.AdditionalData = req;
                        var externalRequest = messagesAdapter.ConvertToExternalRequest(new Common.Message.CubeMessages.ExecuteTransactionReq(), host.MessageFormat);
                        var hblConf = new SOLRANEX.HostsCommunicatorEngine.HBLConfigurations
                        {
                            MerchantRefId = merchant?.MerchantRefId.ToString(),
                            TerminalNodeId = terminal?.NodeId.ToString()
                        };
                        host.SendMessage(externalRequest, hblConf);
                    }
                }
            }

        }

        #endregion

        /// <summary>
        /// Serializes the request to JSON; the setter stamps InternalRequestLogDateTime, and a
        /// non-blank value here is what lets SaveCommunicationLogsAndExceptionLogs write a log.
        /// </summary>
        public virtual void FillInternalRequest(T request)
        {
            InternalRequest = JsonConvert.SerializeObject(request);
        }

        /// <summary>
        /// Shared generator for six-digit auth codes, locked on use in StoreCashTransaction.
        /// </summary>
        private static Random random = new Random(DateTime.Now.Millisecond);

        #region SaveCommunicationLogsAndExceptionLogs

        /// <summary>
        /// Writes the communication log synchronously and returns its id through
        /// communicationLogId, then logs collected exceptions and the additional external exchange
        /// on a background task. The id stays 0 when nothing is logged or the write fails, since
        /// every exception here is swallowed.
        /// </summary>
        protected void SaveCommunicationLogsAndExceptionLogs(CommunicationLog obj, out long communicationLogId, int? pwmsId = null)
        {
            communicationLogId = 0; long curCommunicationLogId = 0;
            try
            {
                // Nothing is written without internal request text and a log object, so collected
                // exceptions are not logged in that case either.
                if (!string.IsNullOrWhiteSpace(InternalRequest) && obj != null)
                {
                    // Each present payload is RC5-encrypted before storage; a blank payload is
                    // stored as null together with a null timestamp.
                    var internalRequest = !string.IsNullOrWhiteSpace(InternalRequest) ? RC5DataEncryption.EncryptData(InternalRequest) : null;
                    var internalResponse = !string.IsNullOrWhiteSpace(InternalResponse) ? RC5DataEncryption.EncryptData(InternalResponse) : null;
                    var externalRequest = !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null;
                    var externalResponse = !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null;

                    // The service name is obj.ServiceName as given or, when blank, the
                    // RC5-encrypted name of the concrete operation type.
                    communicationLogId = curCommunicationLogId = LogManager.LogCommunicationMessage(internalRequest, internalResponse, externalRequest, externalResponse, obj.TransactionLogId.GetValueOrDefault(), obj.TerminalNodeId, obj.MerchantRefId, MessageTypeId, MessageFormatId, obj.BatchId.GetValueOrDefault(), obj.RequestDateTime, 0, !string.IsNullOrWhiteSpace(obj.ServiceName) ? obj.ServiceName : RC5DataEncryption.EncryptData(this.GetType().Name), !string.IsNullOrWhiteSpace(InternalRequest) ? InternalRequestLogDateTime : null, !string.IsNullOrWhiteSpace(InternalResponse) ? InternalResponseLogDateTime : null, !string.IsNullOrWhiteSpace(ExternalRequest) ? ExternalRequestLogDateTime : null, !string.IsNullOrWhiteSpace(ExternalResponse) ? ExternalResponseLogDateTime : null, pwmsId);

                    // Values are copied into locals so the background task uses this call's
                    // snapshot instead of reading the properties later; MessageTypeId and
                    // MessageFormatId are still read from the instance inside the lambda.
                    var serviceName = this.GetType().Name;
                    var listExceptionDetails = ListExceptionDetails;
                    var clientIp = clientIpAddress;
                    var additionalExternalRequest = AdditionalExternalRequest;
                    var additionalExternalRequestLogDateTime = AdditionalExternalRequestLogDateTime;
                    var additionalExternalResponse = AdditionalExternalResponse;
                    var additionalExternalResponseLogDateTime = AdditionalExternalResponseLogDateTime;
                    // Task.Run is not awaited, so this method returns before the exception and
                    // additional logs are written, and failures there are handled inside
                    // LogException.
                    Task.Run(() => LogException(serviceName, listExceptionDetails, obj, pwmsId, curCommunicationLogId, clientIp,
                        additionalExternalRequest, additionalExternalRequestLogDateTime, additionalExternalResponse,
                        additionalExternalResponseLogDateTime, MessageTypeId, MessageFormatId));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Background part of logging: writes each collected exception against the communication
        /// log id, then, when an additional external request exists, a second communication log
        /// holding only the additional external payloads. Any failure is itself logged with id 0.
        /// </summary>
        public void LogException(string serviceName, List<ExceptionDetails> listExceptionDetails, CommunicationLog obj,
            int? pwmsId, long curCommunicationLogId, string clientIpAddress, string AdditionalExternalRequest,
            string AdditionalExternalRequestLogDateTime, string AdditionalExternalResponse,
            string AdditionalExternalResponseLogDateTime, int MessageTypeId, int MessageFormatId)
        {
            try
            {
                // An entry with a message is logged with that message and its exception; one
                // without is logged from the exception alone.
                if (listExceptionDetails?.Any() == true)
                {
                    foreach (var exceptionDetails in listExceptionDetails)
                    {
                        if (!string.IsNullOrWhiteSpace(exceptionDetails.Message))
                        {
                            LogManager.LogException(exceptionDetails.Message, exceptionDetails.Exception, curCommunicationLogId, clientIpAddress);
                        }
                        else
                        {
                            LogManager.LogException(exceptionDetails.Exception, curCommunicationLogId, clientIpAddress);
                        }
                    }
                }

                // The second log uses the current time as its request time and null internal
                // stamps; an additional response is logged only alongside an additional request.
                if (!string.IsNullOrWhiteSpace(AdditionalExternalRequest))
                {
                    var additionalExternalRequest = !string.IsNullOrWhiteSpace(AdditionalExternalRequest) ? RC5DataEncryption.EncryptData(AdditionalExternalRequest) : null;
                    var additionalExternalResponse = !string.IsNullOrWhiteSpace(AdditionalExternalResponse) ? RC5DataEncryption.EncryptData(AdditionalExternalResponse) : null;
                    LogManager.LogCommunicationMessage(null, null, additionalExternalRequest, additionalExternalResponse, obj.TransactionLogId.GetValueOrDefault(), obj.TerminalNodeId, obj.MerchantRefId, MessageTypeId, MessageFormatId, obj.BatchId.GetValueOrDefault(), DateTime.Now.ToString(), 0, RC5DataEncryption.EncryptData(serviceName), null, null, !string.IsNullOrWhiteSpace(AdditionalExternalRequest) ? AdditionalExternalRequestLogDateTime : null, !string.IsNullOrWhiteSpace(AdditionalExternalResponse) ? AdditionalExternalResponseLogDateTime : null, pwmsId);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0, null);
            }
        }
        #endregion
    }
}
