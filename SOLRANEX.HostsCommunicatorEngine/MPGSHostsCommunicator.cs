using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MPGS;
using Framework.Manager;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class MPGSHostsCommunicator : HostsCommunicatorWithVariables
    {

        HttpClient hostClient;
        string plainPAN;
        int trialCount;

        public override ExternalResponseBase SendMessage(ExternalRequestBase Message, AdditionalConfigurations additionalConfigurations)
        {
            MPGSConfigurations mPgsConfigurations;
            MPGSRes MPGS_Response;
            string Check3DS_ID;
            try
            {
                mPgsConfigurations = (MPGSConfigurations)additionalConfigurations;
                GetCardNumber(Message);
                if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.SENDCHECKENNROLLED)
                {
                    MPGS3DSCheckSReq message = (MPGS3DSCheckSReq)Message;
                    // to get 3Ds
                    Check3DS_ID = Guid.NewGuid().ToString("N");
                    message.apiOperation = MPGSConstants.OperationCheck3DS;
                    MPGS_Response = SendCheck3Ds(Message, mPgsConfigurations, Check3DS_ID);
                    if (MPGS_Response != null)
                    {
                        MPGS_Response.OrderId = mPgsConfigurations.OrderId;
                        MPGS_Response.TransactionId = mPgsConfigurations.TranactionNo;
                    }
                    return MPGS_Response;
                }
                else if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.SENDINITIATEAUTHENTICATION)
                {
                    MPGS3DSCheckSReq message = (MPGS3DSCheckSReq)Message;

                    var MPGSInitiateAuthentIicationReq = new MPGSInitiateAuthentIicationReq()
                    {
                        authentication = new Authentication()
                        {
                            acceptVersions = "3DS1,3DS2",
                            channel = "PAYER_BROWSER",
                            purpose = "PAYMENT_TRANSACTION"
                        },
                        order = new CheckoutSessionOrder()
                        {
                            currency = message.order.currency,
                            amount = null,
                            subMerchant = message.order.subMerchant
                        },
                        sourceOfFunds = new SourceOfFunds()
                        {
                            provided = new Provided()
                            {
                                card = new CardEmv()
                                {
                                    number = message.sourceOfFunds.provided.card.number,
                                }

                            }
                        },
                        session = new Common.Message.IntegrationMessages.MPGS.Session()
                        {
                            id = message.session.id,
                            version = message.session.version
                        },
                        apiOperation = MPGSConstants.INITIATE_AUTHENTICATION
                    };
                    MPGS_Response = SendInitiateAuthentIication(MPGSInitiateAuthentIicationReq, mPgsConfigurations);
                    if (MPGS_Response != null)
                    {
                        MPGS_Response.OrderId = mPgsConfigurations.OrderId;
                        MPGS_Response.TransactionId = mPgsConfigurations.TranactionNo;
                    }
                    return MPGS_Response;
                }
                else if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.AUTHENTICATEPAYER)
                {
                    MPGS3DSCheckSReq message = (MPGS3DSCheckSReq)Message;
                    var MPGSAuthenticatePayerReq = new MPGSAuthenticatePayerReq()
                    {
                        authentication = new Authentication()
                        {
                            redirectResponseUrl = message.ThreeDSecure.authenticationRedirect.responseUrl
                        },
                        device = new Device()
                        {
                            browser = message.device.browser,
                            ipAddress = message.device.ipAddress != "::1" ? message.device.ipAddress : "0.0.0.0",
                            browserDetails = new BrowserDetails()
                            {
                                acceptHeaders = message.device.browserDetails.acceptHeaders,
                                colorDepth = message.device.browserDetails.colorDepth,
                                timeZone = message.device.browserDetails.timeZone,
                                screenWidth = message.device.browserDetails.screenWidth,
                                javaEnabled = message.device.browserDetails.javaEnabled,
                                language = message.device.browserDetails.language,
                                screenHeight = message.device.browserDetails.screenHeight,
                                _3DSecureChallengeWindowSize = "FULL_SCREEN"
                            }
                         },
                        order = new CheckoutSessionOrder()
                        {
                            currency = message.order.currency,
                            amount = Convert.ToDecimal( message.order.amount),
                        },
                        sourceOfFunds = new SourceOfFunds()
                        {
                            provided = new Provided()
                            {
                                card = new CardEmv()
                                {
                                    number = message.sourceOfFunds.provided.card.number,
                                    expiry = new Expiry()
                                    {
                                      month = message.sourceOfFunds.provided.card.expiry.month,
                                      year = message.sourceOfFunds.provided.card.expiry.year
                                    }

                                }
                            }
                        },
                        session = new Common.Message.IntegrationMessages.MPGS.Session()
                        {
                            id = message.session.id,
                            version = message.session.version
                        },
                        apiOperation = MPGSConstants.AUTHENTICATE_PAYER
                    };
                    MPGS_Response = SendInitiateAuthentIication(MPGSAuthenticatePayerReq, mPgsConfigurations);
                    if (MPGS_Response != null)
                    {
                        MPGS_Response.OrderId = mPgsConfigurations.OrderId;
                        MPGS_Response.TransactionId = mPgsConfigurations.TranactionNo;
                    }
                    return MPGS_Response;
                }
                else if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.PROCESSACS)
                {
                    MPGS3DSProcessACSReq message = (MPGS3DSProcessACSReq)Message;
                    // to get 3Ds
                    message.apiOperation = MPGSConstants.ProcessAcsResult;
                    MPGS_Response = SendProcessAcs(Message, mPgsConfigurations);
                    if (MPGS_Response != null)
                    {
                        MPGS_Response.OrderId = mPgsConfigurations.OrderId;
                        MPGS_Response.TransactionId = mPgsConfigurations.TranactionNo;
                    }
                    return MPGS_Response;
                }
                else if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.RETRIEVETRANSACTION)
                {
                    MPGS_Response = SendRetrieveTransaction(mPgsConfigurations);
                    if (MPGS_Response != null)
                    {
                        MPGS_Response.OrderId = MPGS_Response.order?.id;
                        MPGS_Response.TransactionId = MPGS_Response.transaction?.id;
                    }
                    return MPGS_Response;
                }
                else if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.PAY || mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.AUTHORIZE
                    || mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.Verify || mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.Auth || mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.AuthCapture
                    || mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.NormalRefund || mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.PartialRefund)
                {
                    MPGS_Response = SendRequest(Message, mPgsConfigurations);
                    if (MPGS_Response != null)
                    {
                        MPGS_Response.OrderId = mPgsConfigurations.OrderId;
                        MPGS_Response.TransactionId = mPgsConfigurations.TranactionNo;
                    }
                    return MPGS_Response;
                }

                else if (mPgsConfigurations.IsWebRequest)
                {
                    switch (mPgsConfigurations.TrxnType)
                    {
                        case MPGSConstants.TransactionType.PURCHASE:
                            {
                                MPGSRes _Response = SendRequest(Message, mPgsConfigurations);
                                if (_Response != null)
                                {
                                    this.ExternalResponse = _Response.ToString();
                                }
                                {
                                    if (_Response != null && _Response.result != null && _Response.result.ToUpper() == "SUCCESS"
                                        && _Response.order != null && _Response.response != null && _Response.transaction != null
                                        && _Response.order.status.ToUpper() == "AUTHORIZED")
                                    {
                                        _Response.OrderId = mPgsConfigurations.OrderId;
                                        _Response.TransactionId = mPgsConfigurations.TranactionNo;
                                        return _Response;
                                    }
                                    else
                                    {
                                        throw new SOLRANEXBusinessException("Authrization falid: " + (_Response != null && _Response.error != null ? _Response.error.explanation : ""));
                                    }

                                }
                            }
                        case MPGSConstants.TransactionType.VOID:
                            {

                                MPGSRes VoidResponse = SendRequest(Message, mPgsConfigurations);
                                if (VoidResponse != null)
                                {
                                    VoidResponse.OrderId = mPgsConfigurations.OrderId;
                                    VoidResponse.TransactionId = mPgsConfigurations.TranactionNo;
                                }
                                return VoidResponse;
                            }
                        case MPGSConstants.TransactionType.CeateCheckoutSession:
                            {
                                var CheckOutResponse = SendSessionRequest(Message, mPgsConfigurations);
                                if (CheckOutResponse != null)
                                {
                                    CheckOutResponse.OrderId = mPgsConfigurations.OrderId;
                                    CheckOutResponse.TransactionId = mPgsConfigurations.TranactionNo;
                                }
                                return CheckOutResponse;
                            }
                        case MPGSConstants.TransactionType.MANUALPAY:
                            {
                                MPGSManualPayReq MPGSManualPayReq = (MPGSManualPayReq)Message;
                                var MPGSCheckoutSessionReq = new MPGSCheckoutSessionReq
                                {
                                    apiOperation = MPGSConstants.CeateCheckoutSession,
                                    order = new CheckoutSessionOrder()
                                    {
                                        amount = Convert.ToDecimal(MPGSManualPayReq.order.amount),
                                        currency = MPGSManualPayReq.order.currency,
                                        id = mPgsConfigurations.OrderId,
                                        reference = mPgsConfigurations.OrderId
                                    },
                                    interaction = new Interaction()
                                    {
                                        operation = "PURCHASE",
                                        returnUrl = null
                                    },
                                    transaction = new Transaction()
                                    {
                                        reference = mPgsConfigurations.OrderId
                                    }
                                };
                                var CheckOutResponse = SendSessionRequest(MPGSCheckoutSessionReq, mPgsConfigurations);

                                if (CheckOutResponse == null)
                                {
                                    throw new SOLRANEXBusinessException("Cant send Check out Session Request");
                                }
                                else if (CheckOutResponse.result?.ToUpper() == "SUCCESS")
                                {
                                    MPGSManualPayReq.session = new PaySession()
                                    {
                                        id = CheckOutResponse.session.id,
                                        version = CheckOutResponse.session.version
                                    };
                                }
                                else
                                {
                                    if (CheckOutResponse.error != null)
                                    {
                                        throw new SOLRANEXBusinessException(CheckOutResponse.error.explanation);
                                    }
                                    else
                                    {
                                        throw new SOLRANEXBusinessException("Error while sending checkout session");
                                    }
                                }

                                MPGSRes _Response = SendRequest(MPGSManualPayReq, mPgsConfigurations);
                                if (_Response != null)
                                {
                                    _Response.OrderId = mPgsConfigurations.OrderId;
                                    _Response.TransactionId = mPgsConfigurations.TranactionNo;
                                }
                                return _Response;
                            }
                        default:
                            throw new SystemException("Trxn Type not found");
                    }
                }
                else
                {
                    string posEntry = mPgsConfigurations.POSEntryMode.PadLeft(3, '0').Substring(0, 2);
                    MPGSRes ResultResponse = null;
                    try
                    {
                        if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.MANUALPAY)
                        {
                            MPGSRes _Response = SendRequest(Message, mPgsConfigurations);
                            if (_Response != null)
                            {
                                _Response.OrderId = mPgsConfigurations.OrderId;
                                _Response.TransactionId = mPgsConfigurations.TranactionNo;
                            }
                            return _Response;
                        }
                        else if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.PURCHASE && posEntry == "01")
                        {
                            ResultResponse = SendRequest(Message, mPgsConfigurations);
                            if (ResultResponse != null)
                            {
                                this.ExternalResponse = ResultResponse.ToString();
                            }
                            if (ResultResponse != null && mPgsConfigurations.MerchantIsAuthCapture && !mPgsConfigurations.MerchantIsAuthCaptureOneShot)
                            {
                                ResultResponse.OrderId = mPgsConfigurations.OrderId;
                                ResultResponse.TransactionId = mPgsConfigurations.TranactionNo;
                                return ResultResponse;
                            }
                            else if (ResultResponse != null && ResultResponse.result != null && ResultResponse.result.ToUpper() == "SUCCESS"
                                && ResultResponse.order != null && ResultResponse.response != null && ResultResponse.transaction != null
                                && ResultResponse.order.status.ToUpper() == "AUTHORIZED")
                            {
                                mPgsConfigurations.AuthCode = ResultResponse.transaction.authorizationCode;
                                mPgsConfigurations.TranactionNo = Guid.NewGuid().ToString("N");
                                var SECOND_Response = SendPOSManualCapture(Message, mPgsConfigurations, true);
                                if (SECOND_Response != null)
                                {
                                    this.AdditionalExternalResponse = SECOND_Response.ToString();
                                }
                                ResultResponse.OrderId = mPgsConfigurations.OrderId;
                                ResultResponse.TransactionId = mPgsConfigurations.TranactionNo;
                                if (SECOND_Response == null || SECOND_Response.authorizationResponse == null)
                                {
                                    throw new SOLRANEXBusinessException("Transaction Capture Failed" + (SECOND_Response != null && SECOND_Response.error != null ? SECOND_Response.error.explanation : ""));
                                }
                                ResultResponse.authorizationResponse.responseCode = SECOND_Response.authorizationResponse.responseCode;

                                return ResultResponse;
                            }
                            else
                            {
                                throw new SOLRANEXBusinessException("Transaction Authorization Failed" + (ResultResponse != null && ResultResponse.error != null ? ResultResponse.error.explanation : ""));
                            }


                        }
                        else if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.PURCHASE)
                        {
                            if (posEntry == "05" || posEntry == "07")
                            {
                                ResultResponse = SendRequest(Message, mPgsConfigurations);
                                if (ResultResponse != null)
                                {
                                    this.ExternalResponse = ResultResponse.ToString();
                                }
                                if (ResultResponse != null && mPgsConfigurations.MerchantIsAuthCapture && !mPgsConfigurations.MerchantIsAuthCaptureOneShot)
                                {
                                    ResultResponse.OrderId = mPgsConfigurations.OrderId;
                                    ResultResponse.TransactionId = mPgsConfigurations.TranactionNo;
                                    return ResultResponse;
                                }
                                else if (ResultResponse != null && ResultResponse.result != null && ResultResponse.result.ToUpper() == "SUCCESS"
                                && ResultResponse.order != null && ResultResponse.response != null && ResultResponse.transaction != null
                                && ResultResponse.order.status.ToUpper() == "AUTHORIZED")
                                {
                                    mPgsConfigurations.AuthCode = ResultResponse.transaction.authorizationCode;
                                    mPgsConfigurations.TranactionNo = Guid.NewGuid().ToString("N");
                                    mPgsConfigurations.OrderId = Guid.NewGuid().ToString("N") + DateTime.Now.Ticks.ToString().Substring(0, 4);
                                    var SECOND_Response = SendEmvCapture(Message, mPgsConfigurations, true);
                                    if (SECOND_Response != null)
                                    {
                                        this.AdditionalExternalResponse = SECOND_Response.ToString();
                                    }

                                    ResultResponse.OrderId = mPgsConfigurations.OrderId;
                                    ResultResponse.TransactionId = mPgsConfigurations.TranactionNo;
                                    if (SECOND_Response == null || SECOND_Response.authorizationResponse == null)
                                    {
                                        throw new SOLRANEXBusinessException("Transaction Capture Failed" + (SECOND_Response != null && SECOND_Response.error != null ? SECOND_Response.error.explanation : ""));
                                    }
                                    ResultResponse.authorizationResponse.responseCode = SECOND_Response.authorizationResponse.responseCode;

                                    return ResultResponse;
                                }
                                else
                                {
                                    throw new SOLRANEXBusinessException("Transaction Authorization Failed" + (ResultResponse != null && ResultResponse.error != null ? ResultResponse.error.explanation : ""));
                                }
                            }
                        }
                        if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.PURCHASE)
                        {
                            if (posEntry == "02" || posEntry == "80")
                            {
                                ResultResponse = SendRequest(Message, mPgsConfigurations);
                                if (ResultResponse != null)
                                {
                                    this.ExternalResponse = ResultResponse.ToString();
                                }
                                if (ResultResponse != null && mPgsConfigurations.MerchantIsAuthCapture && !mPgsConfigurations.MerchantIsAuthCaptureOneShot)
                                {
                                    ResultResponse.OrderId = mPgsConfigurations.OrderId;
                                    ResultResponse.TransactionId = mPgsConfigurations.TranactionNo;
                                    return ResultResponse;
                                }
                                else if (ResultResponse != null && ResultResponse.result != null && ResultResponse.result.ToUpper() == "SUCCESS"
                                && ResultResponse.order != null && ResultResponse.response != null && ResultResponse.transaction != null
                                && ResultResponse.order.status.ToUpper() == "AUTHORIZED")
                                {
                                    mPgsConfigurations.AuthCode = ResultResponse.transaction.authorizationCode;
                                    mPgsConfigurations.TranactionNo = Guid.NewGuid().ToString("N");
                                    var SECOND_Response = SendMagneticCapture(Message, mPgsConfigurations, true);
                                    if (SECOND_Response != null)
                                    {
                                        this.AdditionalExternalResponse = SECOND_Response.ToString();
                                    }
                                    ResultResponse.OrderId = mPgsConfigurations.OrderId;
                                    ResultResponse.TransactionId = mPgsConfigurations.TranactionNo;
                                    if (SECOND_Response == null || SECOND_Response.authorizationResponse == null)
                                    {
                                        throw new SOLRANEXBusinessException("Transaction Capture Failed" + (SECOND_Response != null && SECOND_Response.error != null ? SECOND_Response.error.explanation : ""));
                                    }
                                    ResultResponse.authorizationResponse.responseCode = SECOND_Response.authorizationResponse.responseCode;

                                    return ResultResponse;
                                }
                                else
                                {
                                    throw new SOLRANEXBusinessException("Transaction Authorization Failed" + (ResultResponse != null && ResultResponse.error != null ? ResultResponse.error.explanation : ""));
                                }
                            }
                        }

                        throw new SOLRANEXBusinessException("POS Entry Mode not supported with MPGS");
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex.InnerException);
                throw;
            }
        }

        private void GetCardNumber(ExternalRequestBase message)
        {
            if (message is MPGSManualPayReq)
            {
                MPGSManualPayReq msg = (MPGSManualPayReq)message;
                plainPAN = msg.sourceOfFunds.provided.card.number;
            }
            else if (message is MPGSManualAuthReq)
            {
                MPGSManualAuthReq msg = (MPGSManualAuthReq)message;
                plainPAN = msg.sourceOfFunds.provided.card.number;
            }
            else if (message is MPGSEmvAuthReq)
            {
                MPGSEmvAuthReq msg = (MPGSEmvAuthReq)message;
                plainPAN = msg.sourceOfFunds.provided.card.number;
            }
            else if (message is MPGSEmvCaptureReq)
            {
                MPGSEmvCaptureReq msg = (MPGSEmvCaptureReq)message;
                if (msg.sourceOfFunds != null && msg.sourceOfFunds.provided != null && msg.sourceOfFunds.provided.card != null)
                    plainPAN = msg.sourceOfFunds.provided.card.number;
            }
            else if (message is MPGSMagneticAuthReq)
            {
                MPGSMagneticAuthReq msg = (MPGSMagneticAuthReq)message;
                plainPAN = msg.sourceOfFunds.provided.card.number;
            }
            else if (message is MPGSMagneticCaptureReq)
            {
                MPGSMagneticCaptureReq msg = (MPGSMagneticCaptureReq)message;
                if (msg.sourceOfFunds != null && msg.sourceOfFunds.provided != null && msg.sourceOfFunds.provided.card != null)
                    plainPAN = msg.sourceOfFunds.provided.card.number;
            }
        }

        public MPGSRes SendRequest(ExternalRequestBase Message, AdditionalConfigurations additionalConfigurations)
        {
            MPGSRes response = new MPGSRes();
            MPGSConfigurations mPgsConfigurations = (MPGSConfigurations)additionalConfigurations;
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;
                string sslEnabled = string.Empty;
                if (this.IsSSLEnabled)
                {
                    sslEnabled = "https";
                }
                else
                {
                    sslEnabled = "http";
                }
                try
                {
                    var client = new RestClient(String.Format("{0}://{1}/api/rest/version/{2}/merchant/{5}/order/{3}/transaction/{4}",
                        sslEnabled, mPgsConfigurations.URL, MPGSConstants.MPGSVersion, mPgsConfigurations.OrderId, mPgsConfigurations.TranactionNo,mPgsConfigurations.MerchantName));
                    var _request = new RestRequest(Method.PUT);
                    client.Authenticator = new HttpBasicAuthenticator(mPgsConfigurations.MPGSUser, mPgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);

                    var requestJson = JsonConvert.SerializeObject(Message, Newtonsoft.Json.Formatting.Indented);
                    _request.AddParameter(MPGSConstants.ApplicationJson, requestJson, ParameterType.RequestBody);

                    IRestResponse RESPONSE = client.Execute(_request);
                    if (RESPONSE.ResponseStatus == ResponseStatus.Completed)
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                    else
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public MPGSRes SendSessionRequest(ExternalRequestBase Message, AdditionalConfigurations additionalConfigurations)
        {
            MPGSRes response = new MPGSRes();
            MPGSConfigurations mPgsConfigurations = (MPGSConfigurations)additionalConfigurations;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;
                string sslEnabled = string.Empty;
                if (this.IsSSLEnabled)
                {
                    sslEnabled = "https";
                }
                else
                {
                    sslEnabled = "http";
                }
                try
                {
                    var client = new RestClient(String.Format("{0}://{1}/api/rest/version/{2}/merchant/{3}/session",
                        sslEnabled, mPgsConfigurations.URL, MPGSConstants.MPGSVersion, mPgsConfigurations.MerchantName));
                    var _request = new RestRequest(Method.POST);
                    client.Authenticator = new HttpBasicAuthenticator(mPgsConfigurations.MPGSUser, mPgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);

                    var requestJson = JsonConvert.SerializeObject(Message, Newtonsoft.Json.Formatting.Indented);
                    _request.AddParameter(MPGSConstants.ApplicationJson, requestJson, ParameterType.RequestBody);

                    IRestResponse RESPONSE = client.Execute(_request);
                    if (RESPONSE.ResponseStatus == ResponseStatus.Completed)
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        LogManager.LogCommunicationMessageAsync(encryptedDataOut: RC5DataEncryption.EncryptData(requestJson), encryptedDataIn: RC5DataEncryption.EncryptData(RESPONSE.Content));
                        return response;
                    }
                    else
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        LogManager.LogCommunicationMessageAsync(encryptedDataOut: RC5DataEncryption.EncryptData(requestJson), encryptedDataIn: RC5DataEncryption.EncryptData(RESPONSE.Content));
                        return response;
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public MPGSRes SendEmvCapture(ExternalRequestBase Message, MPGSConfigurations mPgsConfigurations, bool logRequest = false)
        {
            MPGSEmvAuthReq mpgsEmvRequest = (MPGSEmvAuthReq)Message;
            MPGSEmvCaptureReq message = new MPGSEmvCaptureReq
            {
                transaction = new TransactionEmvCaptureReq()
                {
                    currency = mpgsEmvRequest.order.currency,
                    authorizationCode = mPgsConfigurations.AuthCode,
                    amount = Convert.ToString(mpgsEmvRequest.order.amount)
                },
                apiOperation = MPGSConstants.OperationCAPTURE,
                sourceOfFunds = new SourceOfFundsEmvCaptureReq()
                {
                    type = mpgsEmvRequest.sourceOfFunds.type,
                    provided = new ProvidedEmvCaptureReq()
                    {
                        card = new CardEmvCaptureReq()
                        {
                            number = mpgsEmvRequest.sourceOfFunds.provided.card.number,
                            expiry = new Expiry()
                            {
                                month = mpgsEmvRequest.sourceOfFunds.provided.card.expiry.month,
                                year = mpgsEmvRequest.sourceOfFunds.provided.card.expiry.year
                            },
                            emvRequest = new EmvRequest()
                            {
                                Emv5F2A = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv5F2A,
                                Emv82 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv82,
                                Emv95 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv95,
                                Emv9A = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9A,
                                Emv9C = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9C,
                                Emv9F02 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F02,
                                Emv9F10 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F10,
                                Emv9F1A = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F1A,
                                Emv9F26 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F26,
                                Emv9F27 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F27,
                                Emv9F33 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F33,
                                Emv9F34 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F34,
                                Emv9F36 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F36,
                                Emv9F37 = mpgsEmvRequest.sourceOfFunds.provided.card.emvRequest.Emv9F37
                            }
                        }
                    }
                },
                posTerminal = new PosTerminalEmvCaptureReq()
                {
                    authorizationMethod = MPGSConstants.authorizationMethod,
                    attended = mpgsEmvRequest.posTerminal.attended,
                    cardPresenceCapability = mpgsEmvRequest.posTerminal.cardPresenceCapability,
                    inputCapability = mpgsEmvRequest.posTerminal.inputCapability,
                    lane = mpgsEmvRequest.posTerminal.lane,
                    location = mpgsEmvRequest.posTerminal.location,
                    onlineReasonCode = mpgsEmvRequest.posTerminal.onlineReasonCode,
                    panEntryMode = mpgsEmvRequest.posTerminal.panEntryMode,
                    serialNumber = mpgsEmvRequest.posTerminal.serialNumber,
                }
            };

            if (logRequest && message != null)
            {
                string jsonString = message.ToString();
                string cardNumber = message.sourceOfFunds.provided.card.number;
                string maskedCardNumber = cardNumber.MaskCard();
                jsonString = jsonString.Replace(cardNumber, maskedCardNumber);
                AdditionalExternalRequest = jsonString;
            }

            MPGSRes response = new MPGSRes();
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;
                string sslEnabled = string.Empty;
                if (this.IsSSLEnabled)
                {
                    sslEnabled = "https";
                }
                else
                {
                    sslEnabled = "http";
                }
                try
                {
                    var client = new RestClient(String.Format("{0}://{1}/api/rest/version/{2}/merchant/{5}/order/{3}/transaction/{4}",
                        sslEnabled, mPgsConfigurations.URL, MPGSConstants.MPGSVersion, mPgsConfigurations.OrderId, mPgsConfigurations.TranactionNo,mPgsConfigurations.MerchantName));
                    var _request = new RestRequest(Method.PUT);
                    client.Authenticator = new HttpBasicAuthenticator(mPgsConfigurations.MPGSUser, mPgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);

                    var requestJson = JsonConvert.SerializeObject(message, Newtonsoft.Json.Formatting.Indented);
                    _request.AddParameter(MPGSConstants.ApplicationJson, requestJson, ParameterType.RequestBody);

                    IRestResponse RESPONSE = client.Execute(_request);
                    if (RESPONSE.ResponseStatus == ResponseStatus.Completed)
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                    else
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public MPGSRes SendMagneticCapture(ExternalRequestBase Message, MPGSConfigurations mPgsConfigurations, bool logRequest = false)
        {
            MPGSMagneticAuthReq mpgsMagneticRequest = (MPGSMagneticAuthReq)Message;
            MPGSMagneticCaptureReq message = new MPGSMagneticCaptureReq
            {
                transaction = new TransactionMagneticCaptureReq()
                {
                    currency = mpgsMagneticRequest.order.currency,
                    authorizationCode = mPgsConfigurations.AuthCode,
                    amount = Convert.ToString(mpgsMagneticRequest.order.amount),
                    source = MPGSConstants.TransactionSource
                },
                apiOperation = MPGSConstants.OperationCAPTURE,
                sourceOfFunds = new SourceOfFundsMagneticCaptureReq()
                {
                    type = "CARD",
                    provided = new ProvidedMagneticCaptureReq()
                    {
                        card = new CardMagneticCaptureReq()
                        {
                            number = mpgsMagneticRequest.sourceOfFunds.provided.card.number,
                            expiry = new Expiry()
                            {
                                month = mpgsMagneticRequest.sourceOfFunds.provided.card.expiry.month,
                                year = mpgsMagneticRequest.sourceOfFunds.provided.card.expiry.year
                            }
                        }
                    }
                },
                posTerminal = new PosTerminalMagneticCaptureReq()
                {
                    inputCapability = mpgsMagneticRequest.posTerminal.inputCapability,
                    panEntryMode = mpgsMagneticRequest.posTerminal.panEntryMode,
                    location = MPGSConstants.posTerminalLocationON,
                    lane = MPGSConstants.posTerminalLane,
                    attended = MPGSConstants.posTerminalAttened,
                    onlineReasonCode = MPGSConstants.onlineReasonCode,
                    cardPresenceCapability = MPGSConstants.cardPresenceCapability
                }
            };
            if (logRequest && message != null)
            {
                string jsonString = message.ToString();
                string cardNumber = message.sourceOfFunds.provided.card.number;
                string maskedCardNumber = cardNumber.MaskCard();
                jsonString = jsonString.Replace(cardNumber, maskedCardNumber);
                AdditionalExternalRequest = jsonString;
            }

            MPGSRes response = new MPGSRes();
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;
                string sslEnabled = string.Empty;
                if (this.IsSSLEnabled)
                {
                    sslEnabled = "https";
                }
                else
                {
                    sslEnabled = "http";
                }
                try
                {
                    var client = new RestClient(String.Format("{0}://{1}/api/rest/version/{2}/merchant/{5}/order/{3}/transaction/{4}",
                        sslEnabled, mPgsConfigurations.URL, MPGSConstants.MPGSVersion, mPgsConfigurations.OrderId, mPgsConfigurations.TranactionNo,mPgsConfigurations.MerchantName));
                    var _request = new RestRequest(Method.PUT);
                    client.Authenticator = new HttpBasicAuthenticator(mPgsConfigurations.MPGSUser, mPgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);

                    var requestJson = JsonConvert.SerializeObject(message, Newtonsoft.Json.Formatting.Indented);
                    _request.AddParameter(MPGSConstants.ApplicationJson, requestJson, ParameterType.RequestBody);

                    IRestResponse RESPONSE = client.Execute(_request);
                    if (RESPONSE.ResponseStatus == ResponseStatus.Completed)
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                    else
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public MPGSRes SendPOSManualCapture(ExternalRequestBase Message, MPGSConfigurations mpgsConfigurations, bool logRequest = false)
        {
            MPGSManualAuthReq mpgsManualAuthRequest = (MPGSManualAuthReq)Message;
            MPGSCaptureReq message = new MPGSCaptureReq
            {
                apiOperation = "CAPTURE",                // Just Capture
                transaction = new transaction()
                {
                    amount = mpgsManualAuthRequest.order.amount,
                    currency = mpgsManualAuthRequest.order.currency
                }
            };

            if (logRequest && message != null)
            {
                string jsonString = message.ToString();
                AdditionalExternalRequest = jsonString;
            }

            MPGSRes response = new MPGSRes();
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;
                string sslEnabled = string.Empty;
                if (this.IsSSLEnabled)
                {
                    sslEnabled = "https";
                }
                else
                {
                    sslEnabled = "http";
                }
                try
                {
                    var client = new RestClient(String.Format("{0}://{1}/api/rest/version/{2}/merchant/{5}/order/{3}/transaction/{4}",
                        sslEnabled, mpgsConfigurations.URL, MPGSConstants.MPGSVersion, mpgsConfigurations.OrderId, mpgsConfigurations.TranactionNo,mpgsConfigurations.MerchantName));
                    var _request = new RestRequest(Method.PUT);
                    client.Authenticator = new HttpBasicAuthenticator(mpgsConfigurations.MPGSUser, mpgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);

                    var requestJson = JsonConvert.SerializeObject(message, Newtonsoft.Json.Formatting.Indented);
                    _request.AddParameter(MPGSConstants.ApplicationJson, requestJson, ParameterType.RequestBody);

                    IRestResponse RESPONSE = client.Execute(_request);
                    if (RESPONSE.ResponseStatus == ResponseStatus.Completed)
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                    else
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public MPGSRes SendRetrieveTransaction(MPGSConfigurations mPgsConfigurations)
        {
            MPGSRes response = new MPGSRes();
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;
                try
                {
                    var client = new RestClient(String.Format(MPGSConstants.MPGSInitiateAuthentIicationURLFormat,
                        mPgsConfigurations.URL, MPGSConstants.MPGSVersion, mPgsConfigurations.MerchantName, mPgsConfigurations.OrderId, mPgsConfigurations.TranactionNo));
                    var _request = new RestRequest(Method.GET);
                    client.Authenticator = new HttpBasicAuthenticator(mPgsConfigurations.MPGSUser, mPgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);

                    IRestResponse RESPONSE = client.Execute(_request);
                    if (RESPONSE.ErrorException != null)
                    {
                        throw RESPONSE.ErrorException;
                    }
                    if (!string.IsNullOrWhiteSpace(RESPONSE.Content))
                    {
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        LogManager.LogCommunicationMessageAsync(encryptedDataIn: RC5DataEncryption.EncryptData(RESPONSE.Content), communicationKind: "MPGSRetrieveTransaction");
                        return response;
                    }
                    else
                    {
                        throw new SOLRANEXSystemException("Can't Connect");
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public MPGSRes SendInitiateAuthentIication(ExternalRequestBase Message, MPGSConfigurations mPgsConfigurations)
        {
            MPGSRes response = new MPGSRes();
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;

                #region CheckBusy
                try
                {
                    var client = new RestClient(String.Format(MPGSConstants.MPGSInitiateAuthentIicationURLFormat,
                        mPgsConfigurations.URL, MPGSConstants.MPGSVersion, mPgsConfigurations.MerchantName, mPgsConfigurations.OrderId, mPgsConfigurations.TranactionNo));
                    var _request = new RestRequest(Method.PUT);
                    client.Authenticator = new HttpBasicAuthenticator(mPgsConfigurations.MPGSUser, mPgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);
                    var requestJson = JsonConvert.SerializeObject(Message, Newtonsoft.Json.Formatting.Indented);
                    ExternalRequest = requestJson;
                    _request.AddParameter(MPGSConstants.ApplicationJson, requestJson, ParameterType.RequestBody);

                    IRestResponse RESPONSE = this.CallServer(_request, client);

                    bool done = false;
                    MPGSRes _MPGSRes = this.CheckSERVER_Response(RESPONSE, mPgsConfigurations, Message, out done);
                    if (!done)
                    {
                        //Wait 11 sec before retrying if the server was busy
                        Task.Delay(11000).Wait();
                        RESPONSE = this.CallServer(_request, client);
                        done = false;
                        _MPGSRes = this.CheckSERVER_Response(RESPONSE, mPgsConfigurations, Message, out done);
                    }
                    return _MPGSRes;
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                } 
                #endregion
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public MPGSRes CheckSERVER_Response(IRestResponse response, MPGSConfigurations mPgsConfigurations,  ExternalRequestBase Message, out bool done)
        {
            MPGSRes _MPGSRes = new MPGSRes();
            if (response.ErrorException != null)
            {
                throw response.ErrorException;
            }
            if (!string.IsNullOrWhiteSpace(response.Content))
            {
                JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                _MPGSRes = JsonConvert.DeserializeObject<MPGSRes>(response.Content, JSONSERIALIZER);
                ExternalResponse = response.Content;
                if (mPgsConfigurations.TrxnType == MPGSConstants.TransactionType.AUTHENTICATEPAYER
                    && _MPGSRes.error != null && _MPGSRes.error.cause == "SERVER_BUSY")
                {
                    done = false;
                }
                else
                {
                    done = true;
                }
                return _MPGSRes;
            }
            else
            {
                done = false;
                throw new SOLRANEXSystemException("Can't Connect");
            }
        }

        public IRestResponse CallServer(RestRequest _request, RestClient client)
        {
 
            return client.Execute(_request);
        }

        public MPGSRes SendCheck3Ds(ExternalRequestBase Message, MPGSConfigurations mPgsConfigurations, string _3DsSecureId)
        {
            MPGSRes response = new MPGSRes();
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;
                try
                {
                    var client = new RestClient(String.Format(MPGSConstants.MPGSCheck3DSURLFormat,
                        mPgsConfigurations.URL, MPGSConstants.MPGSVersion, mPgsConfigurations.MerchantName, mPgsConfigurations.OrderId, mPgsConfigurations.TranactionNo));
                    var _request = new RestRequest(Method.PUT);
                    client.Authenticator = new HttpBasicAuthenticator(mPgsConfigurations.MPGSUser, mPgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);

                    var requestJson = JsonConvert.SerializeObject(Message, Newtonsoft.Json.Formatting.Indented);
                    ExternalRequest = requestJson;
                    _request.AddParameter(MPGSConstants.ApplicationJson, requestJson, ParameterType.RequestBody);

                    IRestResponse RESPONSE = client.Execute(_request);
                    if (RESPONSE.ErrorException != null)
                    {
                        throw RESPONSE.ErrorException;
                    }
                    if (!string.IsNullOrWhiteSpace(RESPONSE.Content))
                    {
                        ExternalResponse = RESPONSE.Content;
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                    else
                    {
                        throw new SOLRANEXSystemException("Can't Connect");
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public MPGSRes SendProcessAcs(ExternalRequestBase Message, MPGSConfigurations mPgsConfigurations)
        {
            MPGSRes response = new MPGSRes();
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                this.hostClient = null;
                try
                {
                    var client = new RestClient(String.Format(MPGSConstants.MPGSCheck3DSURLFormat,
                        mPgsConfigurations.URL, MPGSConstants.MPGSVersion, mPgsConfigurations.MerchantName, mPgsConfigurations._3DSecureId));
                    var _request = new RestRequest(Method.POST);
                    client.Authenticator = new HttpBasicAuthenticator(mPgsConfigurations.MPGSUser, mPgsConfigurations.MPGSPass);
                    _request.AddHeader(MPGSConstants.ContentType, MPGSConstants.ApplicationJson);

                    var requestJson = JsonConvert.SerializeObject(Message, Newtonsoft.Json.Formatting.Indented);
                    ExternalRequest = requestJson;
                    _request.AddParameter(MPGSConstants.ApplicationJson, requestJson, ParameterType.RequestBody);

                    IRestResponse RESPONSE = client.Execute(_request);
                    if (RESPONSE.ErrorException != null)
                    {
                        throw RESPONSE.ErrorException;
                    }
                    if (!string.IsNullOrWhiteSpace(RESPONSE.Content))
                    {
                        ExternalResponse = RESPONSE.Content;
                        JsonSerializerSettings JSONSERIALIZER = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented };
                        response = JsonConvert.DeserializeObject<MPGSRes>(RESPONSE.Content, JSONSERIALIZER);
                        return response;
                    }
                    else
                    {
                        throw new SOLRANEXSystemException("Can't Connect");
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                    response.RoutingResult = RoutingResult.TIME_OUT;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                throw;
            }
            return response;
        }

        public override bool Connect()
        {
            return true;
        }

        public override bool Disconnect()
        {
            return true;
        }

        public override ExternalResponseBase SendMessageOnConnected(ExternalRequestBase Message)
        {
            throw new NotSupportedException();
        }

        public override ExternalResponseBase SendMessage(ExternalRequestBase Message)
        {
            throw new NotSupportedException();
        }

        public string getPanEntryFormPosEntry(string POSEntry)
        {
            try
            {
                POSEntry = POSEntry.PadLeft(3, '0').Substring(0, 2);
                switch (POSEntry)
                {
                    case "01":
                        //manual
                        return MPGSConstants.PanEnteryKEYED;
                    case "02":
                    case "80":
                        //swipe
                        return MPGSConstants.PanEnterySWIPE;
                    case "05":
                        //chip
                        return MPGSConstants.PanEnteryCHIP;
                    default:
                        throw new SOLRANEXSystemException("POS Entery Mode is not found");
                }
            }
            catch (Exception)
            {
                throw new SOLRANEXSystemException("POS Entery Mode is not found");
            }
        }

        public override ExternalUPGResponseBase SendMessage(ExternalUPGRequestBase Message)
        {
            throw new NotSupportedException();
        }
    }
}
