/*
 * Runs one payment-link API call through a fixed pipeline: pick the language and culture, validate
 * required fields and replay, authenticate the caller, resolve merchant, terminal and bank, call
 * one payment host, then log and return the response. ExecuteOperation drives the order.
 * ValidateRequest, BeforeExecute, Execute and AfterExecute run in turn, and any exception becomes
 * a failed response instead of escaping, except an authorization failure, which is rethrown as an
 * HTTP 401 fault. State flows between the steps through instance fields. Authentication sets
 * RequestAuthType and RequestUser, and the merchant check fills requestMerchant, requestTerminal,
 * requestBankConfiguration and merchantChannel, which the host calls, QR checks, adapters and
 * logging read later. Subclasses plug in through the empty virtual hooks and the boolean switches.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages.Identity;
using Common.Message.IntegrationMessages.ThreeDSServer;
using Framework.Manager;
using Microsoft.Security.Application;
using Newtonsoft.Json;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Web;

namespace Framework.Core
{
    /// <summary>
    /// Base for payment-link operations. T and R need parameterless constructors so that
    /// ExecuteOperation can build an empty response before anything can fail.
    /// </summary>
    public abstract class PayLinkOperationBase<T, R> : SOLRANEXOperationBase<T, R>
        where T : PayLinkRequestBase, new()
        where R : PayLinkResponseBase, new()
    {
        /** Protected Members - used in reporting*/
        protected long CurrCommunicationLog = 0;
        /// <summary>
        /// Set through the out parameter of ValidateTerminalWithMerchant when BeforeExecute passes
        /// this field, so it holds the merchant's bank id once validation succeeds and stays null
        /// otherwise.
        /// </summary>
        protected long? bankId = null;
        protected Exception validationEx = null;
        /// <summary>
        /// Filled by ValidateTerminalWithMerchant (in Demo it may first be set from a UPG merchant
        /// id). Execute, GetSystemMode, the QR checks and logging read it, so they depend on that
        /// method having run first.
        /// </summary>
        protected Merchant requestMerchant;
        /// <summary>
        /// May be replaced by CheckDigitalQRTerminal with the terminal linked through DigQRNodeId,
        /// so later steps can see a different terminal from the one the request named.
        /// </summary>
        protected Terminal requestTerminal;
        /// <summary>
        /// Bank configuration taken from CacheManager for the merchant's bank. The QR and mobile
        /// SDK checks read its flags.
        /// </summary>
        protected Common.DbPropertyLayer.BankConfiguration requestBankConfiguration;
        /// <summary>
        /// Channel flags for requestMerchant. They are read by the UPG branch of
        /// CheckDigitalQRTerminal, so it must be fetched before that check runs.
        /// </summary>
        protected FetchMerchantChannelRes merchantChannel=null;
        /// <summary>
        /// Names of missing required fields gathered by ValidateRequest and by subclass
        /// CheckRequiredFields overrides, then joined into a single error.
        /// </summary>
        protected List<string> errors = new List<string>();
        
        /** Private Members*/
        private string _InternalRequest;
        /// <summary>
        /// Each backing field below is written only through its property, so that every assignment
        /// also records the time it was made.
        /// </summary>
        private string _InternalResponse;
        private string _ExternalRequest;
        private string _ExternalResponse;
        /** operation configuration*/
        protected virtual bool LogRequest { get { return true; } }
        /// <summary>
        /// When true, ValidateTerminalWithMerchant ends by requiring a digital QR capable terminal
        /// or channel (see CheckDigitalQRTerminal).
        /// </summary>
        protected virtual bool CheckDigitalQrTerminal { get; set; } = false;
        /// <summary>
        /// Relaxes CheckDigitalQRTerminal: a terminal that is not Tahweel or mVisa, or has no DigQR
        /// node, is accepted instead of rejected.
        /// </summary>
        protected virtual bool IsNotRequiredDigitalQrTerminal { get; set; } = false;
        protected virtual bool ValidatePWMS { get; set; } = false;
        protected AuthType RequestAuthType { get; set; }
        /// <summary>
        /// When true, ExecuteOperation reads no HTTP headers and BeforeExecute skips
        /// CheckRequestAuth. RequestLanguage then keeps its default value, and error messages get
        /// no ticket prefix.
        /// </summary>
        public virtual bool AllowAnonymous { get; set; } = false;
        /// <summary>
        /// When true, a request that passed the secure hash or token check is still rejected unless
        /// it authenticated as PublicToken (by ClientId).
        /// </summary>
        public virtual bool OnlyFromClientId { get; set; } = false;
        /// <summary>
        /// Lets Execute send UPG merchants to CallUPGHost, and switches CheckDigitalQRTerminal to
        /// its UPG rules.
        /// </summary>
        public virtual bool AllowCallUPG { get; set; } = false;
        /// <summary>
        /// Takes precedence over every other host choice in Execute: when true, only the MoMoPay
        /// host hook runs.
        /// </summary>
        public virtual bool AllowCallMoMoPay { get; set; } = false;
        protected CUBELang RequestLanguage { get; set; }
        protected UserProfile RequestUser { get; set; }
        protected virtual string InternalRequest
        {
            get
            {
                return _InternalRequest;
            }
            set
            {
                // The timestamp uses a 12-hour clock with an AM/PM designator, formatted with the
                // current thread culture that ExecuteOperation sets.
                InternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalRequest = value;
            }
        }
        protected virtual string InternalResponse {
            get
            {
                return _InternalResponse;
            }
            set
            {
                InternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _InternalResponse = value;
            }
        }
        protected virtual string ExternalRequest
        {
            get
            {
                return _ExternalRequest;
            }
            set
            {
                ExternalRequestLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalRequest = value;
            }
        }
        protected virtual string ExternalResponse {
            get
            {
                return _ExternalResponse;
            }
            set
            {
                ExternalResponseLogDateTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt");
                _ExternalResponse = value;
            }
        }

        protected virtual string InternalRequestLogDateTime { get; set; }
        protected virtual string InternalResponseLogDateTime { get; set; }
        protected virtual string ExternalRequestLogDateTime { get; set; }
        protected virtual string ExternalResponseLogDateTime { get; set; }
        /// <summary>
        /// Node id of the terminal the request named, captured before any digital QR terminal swap,
        /// and written to the communication log.
        /// </summary>
        protected virtual int? CommunicationLogTerminalNodeId { get; set; }
        /// <summary>
        /// Hooks below are empty by default. A subclass overrides only the host calls it supports,
        /// and Execute decides which of them runs.
        /// </summary>
        protected virtual void FillIsRefund(T requestParameter) { }
        protected virtual void CallPWMSHost(T requestParameter, R responseParameter) { }
        protected virtual void CallUPGHost(T requestParameter, R responseParameter) { }

        protected virtual void CallINVCHost(T requestParameter, R responseParameter) { }
        protected virtual void CallMoMoPayCHost(T requestParameter, R responseParameter) { }

        /// <summary>
        /// Values passed unchanged to the communication log. Subclasses set them; they stay 0 or
        /// null otherwise.
        /// </summary>
        protected int MessageTypeId { get; set; } = 0;
        protected int MessageFormatId { get; set; } = 0;
        protected long TransactionLogId { get; set; } = 0;
        protected int? PWMSTxnId { get; set; } = null;

        /// <summary>
        /// Rejects a null request outright. Otherwise it checks MerchantId, TerminalId and
        /// DateTimeLocalTrxn, plus subclass fields, and reports every missing field in a single
        /// exception rather than only the first. The replay check runs last, so only complete
        /// requests reach it.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {

            if (requestParameter == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            else 
            {
                if (string.IsNullOrWhiteSpace(requestParameter.MerchantId))
                {
                    errors.Add(MwServerConstants.MerchantId);
                }
                if (string.IsNullOrWhiteSpace(requestParameter.TerminalId))
                {
                    errors.Add(MwServerConstants.TerminalId);
                }
                if (String.IsNullOrWhiteSpace(requestParameter.DateTimeLocalTrxn)) 
                {
                    errors.Add(MwServerConstants.DateTimeLocalTrxn);
                }
                // Runs before the errors check so that subclass fields are reported together with
                // the base ones.
                CheckRequiredFields(requestParameter);
                if (errors.Any())
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string error in errors)
                    {
                        // Every name gets a leading comma. For example, missing fields A and B
                        // build ",A,B", and the Trim below turns that into "A,B".
                        sb.Append("," + error);
                    }
                    throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, sb.ToString().Trim(',')));
                }
            }
            // A non-numeric TerminalId parses to 0 here. The replay check is still run with the
            // raw date string.
            this.ValidateRequestReplay(requestParameter.TerminalId, requestParameter.DateTimeLocalTrxn, this.CurrCommunicationLog);

        }

        /// <summary>
        /// The order matters. The request is serialized first so that later failures can still be
        /// logged with it. Authentication comes before the merchant check because that check reads
        /// RequestAuthType and RequestUser. The system mode check comes last because it needs
        /// requestMerchant.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (LogRequest)
            {
                //Fill Request  
                FillInternalRequest(requestParameter);
            }

            if (!AllowAnonymous)
            {
                CheckRequestAuth(requestParameter);
            }
            //validate terminal with Merchants     
            ValidateTerminalWithMerchant(requestParameter, out bankId);

            //fill transaction type (purchase, refund)
            FillIsRefund(requestParameter);

            GetSystemMode();

        }

        protected virtual void CheckRequiredFields(T requestParameter)
        {
        }

        /// <summary>
        /// Runs only when the inherited CheckSystemMode is on, and it passes the merchant resolved
        /// in BeforeExecute.
        /// </summary>
        protected void GetSystemMode()
        {
            if (CheckSystemMode)
                this.ValidateSystemMode(RequestLanguage,requestMerchant);
        }

        protected virtual void ExecuteInternal(T requestParameter, R responseParameter)
        {
        }

        /// <summary>
        /// Picks exactly one payment host in priority order: MoMoPay if allowed, then UPG for UPG
        /// merchants when allowed, otherwise PWMS. After that the INVC hook, the subclass body and
        /// the communication log always run in sequence.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (AllowCallMoMoPay)
            {
                CallMoMoPayCHost(requestParameter, responseParameter);
            }
            else if (AllowCallUPG && requestMerchant.IsUPG)
            {
                CallUPGHost(requestParameter, responseParameter);
            }
            else
            {
                CallPWMSHost(requestParameter, responseParameter);
            }
            CallINVCHost(requestParameter, responseParameter);

            ExecuteInternal(requestParameter, responseParameter);

            // Writes the log entry once the host calls have set the external request and response,
            // and stores the returned id in CurrCommunicationLog.
            LogCommunicationMessage(requestParameter, responseParameter);
        }

        /**Runs before execute function to prepare data or update reponse/request */
        protected virtual void BeforeSendResponse(T requestParameter, R responseParameter)
        {
            /** do batch tasks before returning respose*/
        }

        /** return hashed values for needed for smurl*/
        protected virtual Dictionary<string, string> GetSecureHashData(T requestParameter)
        {

            // Null means no extra fields; ValidateRequestSecureHash then starts from an empty
            // dictionary.
            return null;
        }

        protected virtual string GetRequestForLog(T requestParameter)
        {
            // Assigning through the property also stamps InternalRequestLogDateTime.
            InternalRequest =JsonConvert.SerializeObject(requestParameter);
            return InternalRequest;
        }
        protected virtual string GetResponseForLog(R responseParameter)
        {
            // Called from LogCommunicationMessage, so every log write also refreshes
            // InternalResponse and its timestamp.
            InternalResponse = JsonConvert.SerializeObject (responseParameter);
            return InternalResponse;
        }
        /// <summary>
        /// Entry point that never lets an ordinary exception escape. Failures become Success =
        /// false with a message, and authorization failures become a 401 fault. BeforeSendResponse
        /// runs afterwards for success and ordinary failures alike, and its own errors are only
        /// logged.
        /// </summary>
        public override R ExecuteOperation(T request)
        {

            R response = new R();
            try
            {
                if (!AllowAnonymous)
                {
                    HttpContext.Current.Response.AppendHeader("Cache-Control", "no-cache");
                    HttpContext.Current.Response.CacheControl = "No-Cache";
                    // Arabic is chosen only when the Accept-Language header equals the enum name
                    // exactly. A missing or different header, such as a browser locale list, gives
                    // English.
                    this.RequestLanguage = string.IsNullOrWhiteSpace(HttpContext.Current.Request.Headers[MwServerConstants.AcceptLanguageHeader]) ||
                                    HttpContext.Current.Request.Headers[MwServerConstants.AcceptLanguageHeader] != CUBELang.ARABIC.ToString() ? CUBELang.ENGLISH : CUBELang.ARABIC;
                }
          
                // Any language other than Arabic, including the default left when AllowAnonymous
                // skipped the header, maps to the English culture.
                Thread.CurrentThread.CurrentCulture = GetCulture(RequestLanguage == CUBELang.ARABIC ? CUBELang.ARABIC : CUBELang.ENGLISH);
                ValidateRequest(request);

                // Runs after the base field check, so the inherited parameter validation sees only
                // non-null requests with the core ids present.
                ValidateRequestParam(request);

                BeforeExecute(request, response);

                Execute(request, response);

                AfterExecute(request, response);

            }
            catch (SOLRANEXNotAuthorizedException ex)
            {
                // Logs first and then throws, so the 401 body carries the filled response and
                // BeforeSendResponse is not reached on this path.
                response.Success = false;
                response.Message = string.IsNullOrWhiteSpace(ex.Message) ? HttpStatusCode.Unauthorized.ToString() : ex.Message;
                //Log
                LogCommunicationMessage(request, response);
                LogManager.LogException(ex, CurrCommunicationLog, clientIpAddress);
                throw new WebFaultException<R>(response, System.Net.HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                response.Success = false;
                // Only exceptions whose direct base type is SOLRANEXException keep their own
                // message. Everything else gets a localized generic or invalid-request message, so
                // internal details do not reach the caller.
                response.Message = ex.GetType().BaseType == typeof(SOLRANEXException) ? ex.Message
                                        : GetErrorMessage(ex.Message.Equals(MwServerConstants.InvalidRequest) ? ErrorMessagesEnum.InvalidRequest : ErrorMessagesEnum.GeneralErrorMessage);
                //Log
                LogCommunicationMessage(request, response);
                long errorTicket = LogManager.LogException(ex, CurrCommunicationLog,clientIpAddress);
                // The ticket id is prefixed only for authenticated calls, so the caller can quote
                // it. For example, ticket 57 gives the formatted ticket, then ":", then the
                // message.
                if (errorTicket > 0 && !AllowAnonymous)
                    response.Message = string.Format(MwServerConstants.ErrorTicketFormat, errorTicket) + ":" + response.Message;
                if ((LogRequest && !string.IsNullOrWhiteSpace(InternalRequest)) || !string.IsNullOrWhiteSpace(ExternalRequest))
                {
                    // When a request was recorded, a second entry holding the encrypted failure
                    // response is written and linked to CurrCommunicationLog.
                    var wrongReqLog = RC5DataEncryption.EncryptData(JsonConvert.SerializeObject(response));
                    LogManager.LogCommunicationMessage(null, wrongReqLog, null, null, 0, null, null, null, null, 0, null, CurrCommunicationLog, null, null, null, null, null, null);
                }

            }
            try
            {
                BeforeSendResponse(request, response);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, CurrCommunicationLog, clientIpAddress);

            }

            return response;
        }

        /// <summary>
        /// Only the numeric form of the terminal id is compared. It returns true when
        /// CheckRequestReplay does not throw, so a replay has to be signalled by an exception.
        /// </summary>
        protected bool ValidateRequestReplay(string terminalId, string requestDateTime, long communicationLogId)
        {
            decimal _terminalId;
            decimal.TryParse(terminalId, out _terminalId);
            SOLRANEX.DBHelper.CommunicationLogDBHelper.CheckRequestReplay(_terminalId, requestDateTime);


            return true;
        }

        /// <summary>
        /// Checks the credential chosen by CheckRequestAuth. A Bearer token is sent to the identity
        /// service and must come back valid for this exact merchant and terminal. Every other mode
        /// recomputes a keyed hash over the sorted fields and compares it with request.SecureHash,
        /// ignoring case.
        /// </summary>
        public void ValidateRequestSecureHash(T request, string token, long communicationLogId, string authHeader = null)
        {
            if (RequestAuthType == AuthType.ApiToken)
            {
                bool isValidToken = false;
                long longMerchantId;
                if (long.TryParse(request.MerchantId, out longMerchantId))
                {
                    Merchant merchant = MerchantDBHelper.GetMerchantByMerchantId(longMerchantId);
                    // The token path applies only to live, active-terminal MoMoPay merchants that
                    // have a MoMoPay account. Any other merchant leaves isValidToken false and is
                    // rejected.
                    if (merchant != null && !merchant.IsDeleted && merchant.IsTerminalsActive && merchant.IsMoMoPay)
                    {
                        if (merchant.MomoPayAccountId.HasValue)
                        {
                            CheckTokenRequest checkTokenRequest = new CheckTokenRequest()
                            {
                                AuthToken = authHeader
                            };
                            var response = IdentityCommunicator.Instance.SendRequest<CheckTokenRes>(checkTokenRequest, IdentityCommunicatorActions.CheckToken, RequestLanguage);
                            isValidToken = response != null && response.Success && response.IsValid
                                && response.MerchantId == request.MerchantId && response.TerminalId == request.TerminalId;
                        }
                    }
                }
                if (!isValidToken)
                {
                    throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
                }
            }
            else
            {
                // The subclass fields are extended with the three core fields. Dictionary.Add
                // throws if GetSecureHashData already holds any of these keys.
                Dictionary<string, string> requestParameters = GetSecureHashData(request) ?? new Dictionary<string, string>();
                requestParameters.Add(MwServerConstants.TerminalId, request.TerminalId);
                requestParameters.Add(MwServerConstants.MerchantId, request.MerchantId);
                requestParameters.Add(MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn);
                if (RequestAuthType == AuthType.PublicToken)
                {
                    Channel channel = ChannelDBHelper.GetChannel(request.ClientId);
                    if (channel == null)
                    {
                        throw new SOLRANEXSystemException(MwServerConstants.InvalidChannel);
                    }
                    // Public-token callers sign with their channel's secret, which replaces the
                    // token argument, and ClientId becomes part of the signed data.
                    token = channel.SecretKey;
                    requestParameters.Add(MwServerConstants.ClientId, request.ClientId.ToString());
                }

                string data = ComposeData(requestParameters);

                string requestSecureHash;
                try
                {

                    requestSecureHash = SecureHash.GenerateSecureHash(data, token);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex, communicationLogId, clientIpAddress);
                    // Any failure while hashing is logged and reported as a generic secure hash
                    // error rather than as an authorization failure.
                    throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);
                }
                // A null or empty SecureHash cannot reach here in hash modes, because
                // CheckRequestAuth rejects it first.
                if (!request.SecureHash.ToUpper().Equals(requestSecureHash.ToUpper()))
                {
                    throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
                }
            }

            // Runs after either branch has succeeded, so a valid signature of another kind is
            // still refused.
            if (this.OnlyFromClientId && RequestAuthType != AuthType.PublicToken)
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
            }
        }
        /// <summary>
        /// Builds the string that gets signed. Pairs are ordered with the default string comparer,
        /// which follows the current thread culture, then joined as key=value with "&amp;". For
        /// example, {b:2, a:1} gives "a=1&amp;b=2", and an empty dictionary gives an empty string.
        /// </summary>
        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
            {
                return string.Empty;
            }

            string data = string.Empty;
            // Sort response params by key asc;
            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (KeyValuePair<string, string> responseParam in requestParameters)
            {
                data += string.Format("{0}={1}&", responseParam.Key, responseParam.Value);
            }

            return data.Trim('&');
        }

        /// <summary>
        /// Resolves and cross-checks the merchant, terminal, bank and caller, filling the request
        /// fields that later steps read. It throws a business or authorization exception at the
        /// first failed rule and sets bankId only when every rule passes. Non-numeric ids make
        /// Convert.ToDecimal throw, which ExecuteOperation turns into a generic error.
        /// </summary>
        protected bool ValidateTerminalWithMerchant(T transaction, out long? bankId)
        {


            bankId = null;

         
            decimal validTerminalId = Convert.ToDecimal(transaction.TerminalId);
            decimal validMerchantId = Convert.ToDecimal(transaction.MerchantId);

            //Only Demo environment can use any merchantID for UPG 
            if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Demo.ToString()
                && requestMerchant == null)
            {
                //Check if this merchantID belongs to UPG , if so , we need get Internal Merchant id and primary active terminal
                //Demo only 
                Merchant m = UPGAccountDataDBHelper.GetMerchantByUPGMerchantId(transaction.MerchantId);
                // Only a match replaces requestMerchant; otherwise the ids from the request are
                // used as given.
                if (m != null)
                {
                    this.requestMerchant = m;
                }
            }

            //Re-fecth the merchant 
            if (this.requestMerchant != null 
                &&  this.requestMerchant.IsUPG)
            {
                // UPG merchants are remapped to internal ids only in Demo. In other environments
                // the request ids stay as they are.
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Demo.ToString())
                {
                    //First try APPSTORE POS, if not then Ecommerce
                    TerminalTypes tType = transaction is PayByCardReq ? TerminalTypes.APPSTORE : TerminalTypes.ECOMMERCE;
                    List<Terminal> terminalList = TerminalDBHelper.GetAllTerminalsByMerchantAndTerminalTypeName(this.requestMerchant.MerchantRefId, tType);


                    if (terminalList == null || terminalList.Count == 0)
                    {
                        // Falls back to the other terminal type when the preferred type has no
                        // terminals for the merchant.
                        tType = tType == TerminalTypes.APPSTORE ? TerminalTypes.ECOMMERCE : TerminalTypes.APPSTORE;
                        terminalList = TerminalDBHelper.GetAllTerminalsByMerchantAndTerminalTypeName(this.requestMerchant.MerchantRefId, tType);
                    }

                    // Takes the first terminal of the chosen type as the internal terminal for the
                    // request.
                    validTerminalId = terminalList.FirstOrDefault().TerminalId;


                    validMerchantId = this.requestMerchant.MerchantId;

                }
            }

            //Get merchant 
            requestMerchant = MerchantDBHelper.GetMerchantByMerchantId(validMerchantId);
            if (requestMerchant == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
            }


            FetchMerchantChannel fetchMerchantChannel = new FetchMerchantChannel();
            // Fetched before the terminal checks because CheckDigitalQRTerminal reads
            // merchantChannel.
            merchantChannel = fetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq { Merchant = requestMerchant });
            //Get terminal and check typeId
            requestTerminal = TerminalDBHelper.GetTerminalByTerminalId(validTerminalId);
            if (requestTerminal == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotExistsError);
            }
            // Captured here so that the log keeps this terminal's node even if
            // CheckDigitalQRTerminal later swaps requestTerminal.
            this.CommunicationLogTerminalNodeId = requestTerminal.NodeId;
            if (!requestMerchant.BankId.HasValue)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantBank);
            }
            requestBankConfiguration = CacheManager.Instance.GetBankConfiguration(requestMerchant.BankId.Value);
            if (requestBankConfiguration == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);
            }
            //validate if this terminal is the primary terminal
            TerminalMerchant terminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(requestTerminal.NodeId, requestMerchant.MerchantRefId);
            // The terminal must be linked to this merchant as its primary terminal; a secondary
            // link is rejected like a missing one.
            if (terminalMerchant == null || !terminalMerchant.IsPrimary)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TerminalNotMerchant);
            }

            // Applies only to profile-token callers (APIToken), not Bearer callers. Merchant-level
            // users must belong to this merchant, and terminal users must own this exact terminal
            // node.
            if (RequestAuthType == AuthType.APIToken)
            {

                if (RequestUser.UserType == SystemUserType.Merchant.ToString() ||
                    RequestUser.UserType == SystemUserType.MassPaySubUser.ToString() ||
                    RequestUser.UserType == SystemUserType.MassPayAPIUser.ToString())
                {
                    if (RequestUser.MerchantRefId != requestMerchant.MerchantRefId)
                    {
                        throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
                    }

                }


                if (RequestUser.UserType == SystemUserType.Terminal.ToString())
                {
                    if (RequestUser.TerminalNodeId != requestTerminal.NodeId)
                    {
                        throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
                    }
                }

                // Saves the caller's language to the profile only when it differs, which avoids a
                // database write on every request.
                if (RequestUser.Lang != RequestLanguage.ToString())
                {
                    RequestUser.Lang = RequestLanguage.ToString();
                    UserProfileDBHelper.SaveUserProfile(RequestUser);
                }
            }
            if (!requestMerchant.BankId.HasValue)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantBank);
            }

            // The mobile SDK gate applies only when the system flag is on. Both the bank and the
            // merchant must then allow the SDK.
            if (transaction.IsMobileSDK
                    && SysConfigurationManager.GetConfParamBool(ConfParameterConstants.IsCheckMobileSDK)
                    )
            {
                if (!requestBankConfiguration.IsMobileSDK
                    || !requestMerchant.IsMobileSDK
                    )
                {
                    throw new SOLRANEXNotAuthorizedException(MwServerConstants.MobileSDKNotAllowed);
                }
            }
            bankId = requestMerchant.BankId;
       
            // Runs last because it needs the merchant, terminal, bank configuration and channel
            // set above.
            CheckDigitalQRTerminal();

            return true;
        }

        /// <summary>
        /// Enforces the digital QR channel rules, only when CheckDigitalQrTerminal is on. Without
        /// UPG, the bank and the terminal must both support Tahweel or mVisa unless the merchant is
        /// MoMoPay with an account or the terminal is optional. With UPG, a non-MoMoPay merchant
        /// must be UPG with Meeza digital or mVisa enabled on its channel. Finally, it may swap
        /// requestTerminal for the linked DigQR terminal.
        /// </summary>
        protected void CheckDigitalQRTerminal() {
            //Check if Transaction type requires terminal with digitalQr active and no active for Digital Qr
            //Or the merchant uses UPG while the terminal doesn't . There is no need to check for the correct terminal as UPG merchant will use merchant 001 terminal ,also no checks should be for matching merchants .
            
            if (CheckDigitalQrTerminal)
            {
                // UP G Will have another mvisa or TAhweel merchant , so checking for the main merchant wont matter as it will be a different merchant using the pwms 

                if (!AllowCallUPG)
                {
                    // Passes only when the bank has digital QR with Tahweel or mVisa and the
                    // terminal itself is Tahweel or mVisa.
                    if (!(requestBankConfiguration.IsDigQR 
                            && (requestBankConfiguration.DigQR_IsTahweel || requestBankConfiguration.DigQR_IsmVisa)
                            && (requestTerminal.IsTahweel || requestTerminal.IsMVisa)))
                    {
                        //check if MOMO pay Terminal 
                        //In UPG and no mommo pay carry on 
                        if (!(requestMerchant.IsMoMoPay && requestMerchant.MomoPayAccountId.HasValue))
                        {

                            if (!IsNotRequiredDigitalQrTerminal)
                            {
                                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminalChannel);
                            }
                        }
                    }
                }
          
                else if (!(requestMerchant.IsMoMoPay
                    && requestMerchant.MomoPayAccountId.HasValue))
                {
                    //For Not allow TXN , check if we should use UPG 
                    //If merchant is UPG enabled , and AllowUPG then it doesnt matter what is the active terminal as UPG will switch to the other terminal and also check the merchant active status
                    if (!(requestMerchant.IsUPG && AllowCallUPG
                            && (this.merchantChannel.IsMeezaDigitalEnabled || this.merchantChannel.IsmVisaEnabled)))
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminalChannel);
                    }

                }



                // The terminal swap below is skipped for MoMoPay merchants with an account, for
                // UPG merchants, when UPG calls are allowed, and for terminal type 104.
                if (!(requestMerchant.IsMoMoPay
                        && requestMerchant.MomoPayAccountId.HasValue))
                {
                    if (requestTerminal.TerminalTypeId != 104
                         && !requestMerchant.IsUPG 
                        && !AllowCallUPG
                        && !requestMerchant.IsMoMoPay)
                    {
                        // Saved before the reassignment, because the optional check below must
                        // look at the original terminal's link.
                        bool hasDigQRNode = requestTerminal.DigQRNodeId.HasValue;
                        if (requestTerminal.DigQRNodeId.HasValue)
                        {
                            this.requestTerminal = TerminalDBHelper.GetTerminal((int)requestTerminal.DigQRNodeId);
                        }

                        // Without a DigQR link, a required QR terminal leads to rejection, while
                        // an optional one keeps the original terminal.
                        if (!IsNotRequiredDigitalQrTerminal && !hasDigQRNode)
                        {
                            this.requestTerminal = null;
                        }

                        // Also catches a DigQRNodeId that points to no terminal.
                        if (requestTerminal == null)
                        {
                            throw new SOLRANEXSystemException(MwServerConstants.InvalidDigiQrTerminal);
                        }
                    }

                }
            }
        }


        public override void FillInternalRequest(T requestParameter)
        {

            // Goes through GetRequestForLog, so subclasses can change what is stored, for example
            // by masking fields.
            this.InternalRequest = this.GetRequestForLog(requestParameter);
        }

        /// <summary>
        /// Writes an entry only when there is something to pair with the response: a logged
        /// internal request or any external request. Each non-empty payload and the operation's
        /// class name are RC5-encrypted. Every call overwrites CurrCommunicationLog with the id
        /// returned.
        /// </summary>
        protected void LogCommunicationMessage(T request, R response)
        {
            if ((LogRequest && !string.IsNullOrWhiteSpace(InternalRequest)) || !string.IsNullOrWhiteSpace(ExternalRequest))
            {
                // Serializing here also stamps InternalResponseLogDateTime just before the write.
                string responseData = this.GetResponseForLog(response);

                this.CurrCommunicationLog = LogManager.LogCommunicationMessage(
                    LogRequest && !string.IsNullOrWhiteSpace(InternalRequest)
                    ? RC5DataEncryption.EncryptData(InternalRequest) : null,

                    LogRequest && !string.IsNullOrWhiteSpace(responseData) ? RC5DataEncryption.EncryptData(responseData) : null,
                    !string.IsNullOrWhiteSpace(ExternalRequest) ? RC5DataEncryption.EncryptData(ExternalRequest) : null,
                    !string.IsNullOrWhiteSpace(ExternalResponse) ? RC5DataEncryption.EncryptData(ExternalResponse) : null,
                    this.TransactionLogId,
                    CommunicationLogTerminalNodeId,
                    requestMerchant?.MerchantRefId,
                    this.MessageTypeId,
                    this.MessageFormatId,
                    0,
                    request.DateTimeLocalTrxn,
                    0,
                    RC5DataEncryption.EncryptData(this.GetType().Name),
                     InternalRequestLogDateTime, InternalResponseLogDateTime, ExternalRequestLogDateTime, ExternalResponseLogDateTime, PWMSTxnId);

            }
        }
        /// <summary>
        /// Chooses the authentication mode from the request and then checks its credential. A
        /// Bearer header uses the identity service token. Any other Authorization header is a
        /// stored user API token whose hash key signs the request. With no header, ClientId &gt; 0
        /// means a channel (public) signature, and otherwise the merchant's own secret key is used.
        /// </summary>
        public virtual void CheckRequestAuth(T request)
        {
            string authHeader = HttpContext.Current.Request.Headers[MwServerConstants.AuthorizationHeader];
            string secretKey = null;
            if (!string.IsNullOrWhiteSpace(authHeader))
            {
                if (authHeader.StartsWith("Bearer ", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The secret key stays null here; ValidateRequestSecureHash checks the Bearer
                    // token with the identity service instead of a hash.
                    this.RequestAuthType = AuthType.ApiToken;
                }
                else
                {
                    // An unknown token is reported as another session login, meaning the stored
                    // token for the user no longer matches.
                    this.RequestUser = UserProfileDBHelper.GetUserProfileByApiAuthToken(authHeader);
                    if (this.RequestUser == null)
                    {
                        throw new SOLRANEXNotAuthorizedException(MwServerConstants.AnotherSessionLogin);
                    }
                    secretKey = UserProfileDBHelper.GetSecureHashKeyByUserId(RequestUser.UserId);
                    if (string.IsNullOrWhiteSpace(secretKey))
                    {
                        throw new SOLRANEXNotAuthorizedException(MwServerConstants.InvalidSecureHashKey);
                    }
                    if (!ValidateTokenExpiration(authHeader, secretKey))
                    {
                        throw new SOLRANEXNotAuthorizedException(MwServerConstants.SessionTokenExpired);
                    }
                    this.RequestAuthType = AuthType.APIToken;
                }
            }
            else if (request.ClientId > 0)
            {
                this.RequestAuthType = AuthType.PublicToken;
            }
            else
            {
                this.RequestAuthType = AuthType.MerchanntSecretKey;
                long longMerchantId = 0;
                Merchant merchant = null;
                if (long.TryParse(request.MerchantId, out longMerchantId))
                {
                    merchant = MerchantDBHelper.GetMerchantByMerchantId(longMerchantId);
                }
                if (merchant == null || string.IsNullOrWhiteSpace(merchant.MerchantSecureKey))
                {
                    throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
                }
                // The merchant key is stored encrypted and is decrypted with RC4 before use as the
                // hash key.
                secretKey = RC4DataEncryption.DecryptData(merchant.MerchantSecureKey);
            }
            bool isSecureHashEnabled = SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled);
            // Bearer callers are always checked. Hash-based callers are checked only when the
            // system secure hash flag is on, and in that case an empty SecureHash is refused
            // before any hashing.
            if (isSecureHashEnabled || RequestAuthType == AuthType.ApiToken)
            {
                if (string.IsNullOrWhiteSpace(request.SecureHash) && RequestAuthType != AuthType.ApiToken)
                {
                    throw new SOLRANEXNotAuthorizedException(MwServerConstants.SecureHashEmpty);
                }
                ValidateRequestSecureHash(request, secretKey, this.CurrCommunicationLog, authHeader);
            }
        }
        /// <summary>
        /// Uses a sliding window. While the token is live, each call pushes its expiry to now plus
        /// the configured minutes (for example 30 minutes when the parameter is absent). An expired
        /// token is passed to the single-argument UserApiLogin and reported as expired. A
        /// non-numeric parameter makes int.Parse throw.
        /// </summary>
        private bool ValidateTokenExpiration(string authHeader, string secretKey)
        {
            if (!UserProfileDBHelper.IsUserApiTokenExpired(RequestUser.UserId, DateTime.Now))
            {
                DateTime authTokenExpireTime = DateTime.Now.AddMinutes(int.Parse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TokenExpirationTimeLimit) ?? "30"));
                UserProfileDBHelper.UserApiLogin(RequestUser.UserId, authHeader, authTokenExpireTime, secretKey);
                return true;
            }
            else
            {
                UserProfileDBHelper.UserApiLogin(RequestUser.UserId);
                return false;
            }
        }

        protected System.Globalization.CultureInfo GetCulture(CUBELang lang)
        {
            if (lang == CUBELang.ARABIC)
            {
                return new CultureInfo(MwServerConstants.ArCulture);
            }
            return new CultureInfo(MwServerConstants.EnCulture);
        }
        /// <summary>
        /// Falls back to the enum name when the resource has no text for the culture, so a message
        /// is never empty.
        /// </summary>
        protected string GetErrorMessage(ErrorMessagesEnum messageKey)
        {
            return GetErrorMessage(messageKey, this.RequestLanguage);
        }
        protected string GetErrorMessage(ErrorMessagesEnum messageKey, CUBELang lang)
        {
            var cul = GetCulture(lang);
            var message = Common.Constants.Resources.ErrorMessages.ResourceManager.GetObject(messageKey.ToString(), cul);
            if (message != null && !string.IsNullOrWhiteSpace(message.ToString()))
            {
                return message.ToString();
            }
            return messageKey.ToString();
        }

        /// <summary>
        /// Copies this request's context into a host adapter. It must run after
        /// ValidateTerminalWithMerchant so that the merchant and terminal are set. It runs
        /// FetchMerchantChannel again rather than reading merchantChannel, and the log id is 0
        /// until a communication log entry exists.
        /// </summary>
        public void FillAdapterData(T request, MessagesAdapter adapt, HostsCommunicator dstHost)
        {
            adapt.CommunicationLogId = CurrCommunicationLog;
            adapt.Host = dstHost;
            adapt.TransactionMerchant = requestMerchant;
            adapt.TransactionTerminal = requestTerminal;
            FetchMerchantChannel fetchMerchantChannel = new FetchMerchantChannel();
            adapt.MerchantChannel = fetchMerchantChannel.ExecuteOperation(new FetchMerchantChannelReq { Merchant = requestMerchant });
            adapt.StoreId = dstHost.StoreId;
        }

        /// <summary>
        /// Registers a 3-D Secure transaction with the 3DS server. That call is signed with a hash
        /// over MerchantId and DateTimeLocalTrxn keyed by the fixed 3DS secret, while the incoming
        /// transaction's own hash travels separately as SecureHashTxn. It returns the server's
        /// TxnId, or 0 when a successful reply carries no positive id, and throws when the reply is
        /// missing or unsuccessful.
        /// </summary>
        public long Create3DSTxn(T requestParameter, ThreeDSTrxn threeDSTrxn,Guid txnGuid, ThreeDSTxnStatus threeDSTxnStatus = ThreeDSTxnStatus.InProgress)
        {
            long txnId = 0;
            CreateThreeDSTxnReq threeDSTxn = new CreateThreeDSTxnReq
            {
                MerchantID = requestParameter.MerchantId, DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn
            };
            Dictionary<string, string> requestParameters = new Dictionary<string, string>();
            requestParameters.Add(MwServerConstants.MerchantId, threeDSTxn.MerchantID);
            requestParameters.Add(MwServerConstants.DateTimeLocalTrxn, threeDSTxn.DateTimeLocalTrxn);
            // Uses the same sorted key=value format as the request signature check, so both sides
            // compute the same string.
            var secureHash = SecureHash.GenerateSecureHash(ComposeData(requestParameters), MwServerConstants.ThreeDSSecretKey);

            threeDSTxn.TxnGuid = txnGuid;
            threeDSTxn.PaymentServerURL = threeDSTrxn.PaymentServerURL;
            threeDSTxn.Command = threeDSTrxn.Command;
            threeDSTxn.Gateway = threeDSTrxn.Gateway;
            threeDSTxn.MerchTxnRef = threeDSTrxn.MerchTxnRef;
            threeDSTxn.OrderInfo = threeDSTrxn.OrderInfo;
            threeDSTxn.ReturnURL = threeDSTrxn.ReturnURL;
            threeDSTxn.SecureHash = secureHash;
            threeDSTxn.SecureHashTxn = threeDSTrxn.SecureHash;
            threeDSTxn.SecureHashType = threeDSTrxn.SecureHashType;
            threeDSTxn.MerchantName = threeDSTrxn.MerchantName;
            threeDSTxn.GatewayType = threeDSTrxn.GatewayType.ToString();
            threeDSTxn.TxnStatus = (int)threeDSTxnStatus;
            threeDSTxn.ThreeDSId = threeDSTrxn.ThreeDSId;
            threeDSTxn.ReturnURL = threeDSTrxn.ReturnURL;
            threeDSTxn.ResponseURL = threeDSTrxn.ResponseURL;
            threeDSTxn.Currency = threeDSTrxn.Currency;
            threeDSTxn.Amount = threeDSTrxn.Amount;
            threeDSTxn.Version = threeDSTrxn.Version;
            threeDSTxn.MerchantAccount = threeDSTrxn.MerchantAccount;
            threeDSTxn.CardType = threeDSTrxn.CardType;
            threeDSTxn.AccessCode = threeDSTrxn.AccessCode;
            // The full incoming request is stored as JSON with the 3DS transaction so that it can
            // be used again when the 3DS flow returns.
            threeDSTxn.OriginalRequest = JsonConvert.SerializeObject(requestParameter);
            threeDSTxn.ThreeDSXID = threeDSTrxn.ThreeDSXID;
            threeDSTxn.Lang = threeDSTrxn.Lang;
            threeDSTxn.Is3ds2 = threeDSTrxn.Is3ds2;

            var serverResponse = ThreeDSCommunicator.Instance.SendRequest<CreateThreeDSTxnRes>(threeDSTxn, ThreeDSServerCommunicatorActions.Create3DSTransaction, this.RequestLanguage);

            if (serverResponse == null || serverResponse.Success != Framework.Definitions.SuccessEnum.True)
            {
                string errorMessage = "3DS Server Error";
                if (serverResponse != null && !String.IsNullOrWhiteSpace(serverResponse.Message))
                {
                    // For example, a server message "Timeout" gives "3DS Server Error::Timeout".
                    errorMessage = $"{errorMessage}::{serverResponse.Message}";
                }
                throw new SOLRANEXSystemException(errorMessage);
            }
            else if (serverResponse.Success == Framework.Definitions.SuccessEnum.True
                && serverResponse.TxnId > 0)
            {
                txnId = serverResponse.TxnId;
            }
            return txnId;

        }

        /// <summary>
        /// Decodes HTML entities, turns any still-encoded script tags into literal tags, then
        /// decodes once more before passing the text to the AntiXSS sanitizer. Double-encoded input
        /// such as "&amp;amp;lt;script&amp;amp;gt;" therefore reaches the sanitizer as a real tag.
        /// Null input gives null.
        /// </summary>
        public static string GetStringSafe(string input)
        {

            var containsEncode = HttpUtility.HtmlDecode(input);

            if (containsEncode != null)
            {
                containsEncode = containsEncode
                    .Replace("&lt;script&gt;", "<script>");
                containsEncode = containsEncode
                    .Replace("&lt;/script&gt;", "</script>");

                return Sanitizer.GetSafeHtmlFragment(HttpUtility.HtmlDecode(containsEncode));
            }

            return null;


        }


    }
}
