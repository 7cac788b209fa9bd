/*
 * Checks a merchant user's password against the membership store. ValidateRequest checks the
 * merchant id and, when SecureHashEnabled is on, the secure hash field. BeforeExecute then
 * verifies the hash and loads the merchant and its wallet channel, skipping each step once
 * isRequestValid is false. Execute takes the merchant's first user profile, decrypts the sent
 * password with RC5DataEncryption and reports Success or Failure. Each outcome is written to the
 * communication log, and exceptions are logged and answered with a ticket message.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.PWMSMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using WebMatrix.WebData;

namespace SOLRANEX.PWMSManagement
{
    public class ValidatePassword<T, R> : CubeOperationBase<T, R> where T : ValidatePasswordReq, new() where R : ValidatePasswordRes, new()
    {
        /// <summary>
        /// Id of the communication log saved in Execute; the encrypted failure response is attached
        /// to it only when the id is above 0.
        /// </summary>
        private long currCommunicationLog = 0;
        /// <summary>
        /// Set by ValidateRequest, then narrowed by the hash and merchant checks; Execute throws
        /// when it is false.
        /// </summary>
        private bool isRequestValid = false;
        /// <summary>
        /// Holds the exception from the failed validation step; Execute passes it on as the inner
        /// exception.
        /// </summary>
        private Exception validationEx = null;
        private Merchant merchant = null;
        /// <summary>
        /// Filled by ValidateMerchant, which requires its WalletAccountId to have a value.
        /// </summary>
        private FetchMerchantChannelRes merchantChannel = null;
        /// <summary>
        /// Logs only the request time and merchant reference id; merchant may still be null when
        /// validation stopped before ValidateMerchant.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            CommunicationLog CommLog = new Common.DbPropertyLayer.CommunicationLog
            {
                RequestDateTime = request.DateTimeLocalTrxn,
                MerchantRefId = merchant?.MerchantRefId
            };
            return CommLog;
        }

        protected override void ValidateRequest(T requestParameter)
        {
            isRequestValid = ValidateRequiredFields(requestParameter);
        }

        /// <summary>
        /// The hash check runs only when configured, and the merchant lookup only if every earlier
        /// check passed.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (isRequestValid)
            {
                FillInternalRequest(requestParameter);

                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled))
                    isRequestValid = ValidateRequestSecureHash(requestParameter);

                if (isRequestValid)
                    isRequestValid = ValidateMerchant(requestParameter);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                // Throwing here sends rejected requests through the same catch block that logs
                // exceptions and builds the ticket.
                if (!isRequestValid)
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest, validationEx);

                // Only the first profile of the merchant is checked. With no profile, Success and
                // MWMessage keep their defaults and the request is still logged as a normal
                // response.
                UserProfile objUser = UserProfileDBHelper.GetMerchantUserProfiles(merchant.MerchantRefId).FirstOrDefault();
                if (objUser != null)
                {
                    // The password arrives RC5-encrypted and is decrypted before the membership
                    // provider compares it for that user name. A decryption, cast or provider
                    // exception falls into the catch block.
                    bool isValidUser = ((SimpleMembershipProvider)Membership.Provider).ValidateUser(objUser.UserName, RC5DataEncryption.DecryptData(requestParameter.Password));
                    // MWMessage takes the enum name, so it reads "Success" or "Failure".
                    responseParameter.Success = isValidUser ? SuccessEnum.Success : SuccessEnum.Failure;
                    responseParameter.MWMessage = responseParameter.Success.ToString();
                }

                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
            }
            catch (Exception ex)
            {
                string ticketNo = string.Empty;
                // Sets the Exception result code before the response is serialized and logged.
                responseParameter.MWActionCode = Convert.ToString((int)CubeResultType.Exception);
                ticketNo = MwServerConstants.InvalidRequest;

                InternalResponse = JsonConvert.SerializeObject(responseParameter);
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);

                // Only a positive exception id makes MWMessage a ticket: the ErrorTicketFormat
                // text for that id, then ":" and the InvalidRequest constant.
                long exceptionId = LogManager.LogException(ex, currCommunicationLog);
                if (exceptionId > 0)
                {
                    ticketNo = string.Format(MwServerConstants.ErrorTicketFormat, exceptionId) + ":" + ticketNo;
                    responseParameter.MWMessage = ticketNo;

                    if (currCommunicationLog > 0)
                    {
                        // The response is serialized again after MWMessage changed, encrypted and
                        // attached to the saved communication log.
                        string response = RC5DataEncryption.EncryptData(JsonConvert.SerializeObject(responseParameter));
                        LogManager.LogCommunicationMessageAsync(null, response, null, null, 0, null, null, null, null, 0, null, currCommunicationLog);
                    }
                }

            }



        }



        #region Private Methods

        /// <summary>
        /// Requires a positive MerchantId and, with hashing on, a non-blank SecureHash; the
        /// Password field is not among the required fields. The error is stored in validationEx and
        /// logged with id 0.
        /// </summary>
        private bool ValidateRequiredFields(T request)
        {
            try
            {
                string fields = string.Empty;
                if (request.MerchantId <= 0)
                    fields = fields + "," + MwServerConstants.MerchantId;
                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled) && string.IsNullOrWhiteSpace(request.SecureHash))
                    fields = fields + "," + MwServerConstants.SecureHash;

                if (!string.IsNullOrWhiteSpace(fields))
                {
                    fields = fields.Trim(',');
                    throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, fields));
                }

                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                LogManager.LogException(ex, 0);
            }

            return false;
        }


        /// <summary>
        /// Hashes the merchant id, written with no decimals, and DateTimeLocalTrxn. The password is
        /// not part of the hashed data, and any mismatch returns false.
        /// </summary>
        private bool ValidateRequestSecureHash(T request)
        {
            try
            {
                Dictionary<string, string> secureValues = new Dictionary<string, string>();
                //Key of all values must be as specified inside MwServerConstants of Common
                secureValues.Add(MwServerConstants.CardAcceptorIDcode, request.MerchantId.ToString("0"));
                secureValues.Add(MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn);

                string data = ComposeData(secureValues);
                string secureHash = string.Empty;
                try
                {
                    secureHash = SecureHash.GenerateSecureHash(data, MwServerConstants.PWMSSecretKey);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex, 0);
                    // The hashing failure is logged, then rethrown as SecureHashError so the outer
                    // catch stores it.
                    throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);
                }

                if (request.SecureHash != secureHash)
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }

            return false;
        }

        /// <summary>
        /// Sorts by key, skips null or blank values and joins the rest as key=value pairs with
        /// '&amp;'; for example, {b:"2", a:"1", c:""} gives "a=1&amp;b=2".
        /// </summary>
        private string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
                return string.Empty;

            string retVal = string.Empty;
            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (KeyValuePair<string, string> pair in requestParameters)
                if (pair.Value != null && !string.IsNullOrWhiteSpace(pair.Value))
                    retVal += string.Format("{0}={1}&", pair.Key, pair.Value);
            return retVal.Trim('&');
        }


        /// <summary>
        /// Checks that the merchant exists, then that its channel has a WalletAccountId. A failure
        /// in either check is stored for Execute and added to ListExceptionDetails.
        /// </summary>
        private bool ValidateMerchant(T request)
        {
            try
            {
                //Check if merchat is exists.
                decimal merchantId = request.MerchantId;
                merchant = MerchantDBHelper.GetMerchantByMerchantId(merchantId, false);
                if (merchant == null)
                    throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);

                //Check if merchat is wallet merchant.
                FetchMerchantChannel fetchMerchantChannelOp = new FetchMerchantChannel();
                merchantChannel = fetchMerchantChannelOp.ExecuteOperation(new FetchMerchantChannelReq { Merchant = merchant });
                if (!merchantChannel.WalletAccountId.HasValue)
                    throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotWallet);

                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }

            return false;
        }

        #endregion
    }
}
