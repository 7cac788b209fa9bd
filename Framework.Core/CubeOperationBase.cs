/*
 * Runs a request through a fixed validation and execution pipeline after choosing a response
 * language, and turns any exception into an error response instead of letting it escape.
 * ExecuteOperation reads the Accept-Language header and sets the thread culture from it. It then
 * calls the validation and execute hooks in order. GetCulture and the GetErrorMessage overloads
 * reuse the chosen language, so messages and formatting match it. RequestLanguage and
 * ListExceptionDetails are instance state rewritten on each call.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Framework.Definitions;
using Framework.Definitions.Cube;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Web;

namespace Framework.Core
{
    /// <summary>  
    /// Represents CubeOperationBase which has anonymous AllowAnonymous, request language RequestLanguage
    /// </summary>  
    public abstract class CubeOperationBase<T, R> : SOLRANEXOperationBase<T, R>
        where T : CubeRequestBase, new()
        where R : CubeResponseBase, new()
    {
        public virtual bool AllowAnonymous { get; set; }
     
        public CUBELang RequestLanguage { get; set; }

        public override R ExecuteOperation(T request)
        {
            R response = new R();
            // Reset on each call; this method adds at most one entry, in whichever catch runs.
            ListExceptionDetails = new List<ExceptionDetails>();
            try
            {
                // A missing context, request or header collection, or a blank header, falls back
                // to English, so the method also works outside a web request.
                if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.Headers != null && !string.IsNullOrWhiteSpace(HttpContext.Current.Request.Headers[MwServerConstants.AcceptLanguageHeader]))
                {
                    // This is an exact, case-sensitive match against the enum name: a header of
                    // "Arabic" selects Arabic, while "arabic", "ar" or "ar-SA" all fall to
                    // English.
                    if (HttpContext.Current.Request.Headers[MwServerConstants.AcceptLanguageHeader] == CUBELang.Arabic.ToString())
                    {
                        RequestLanguage = CUBELang.Arabic;
                    }
                    else
                    {
                        RequestLanguage = CUBELang.English;
                    }
                }
                else
                {
                    RequestLanguage = CUBELang.English;
                }

                // Set before validation so every later hook formats numbers and dates in the
                // chosen culture; only CurrentCulture changes, not CurrentUICulture.
                Thread.CurrentThread.CurrentCulture = GetCulture(RequestLanguage);

                // The hooks run in this order; an exception in any of them skips the rest and
                // lands in one of the catches below.
                ValidateRequest(request);
                ValidateRequestParam(request);
                BeforeExecute(request, response);
                Execute(request, response);
                AfterExecute(request, response);
            }
            catch (SOLRANEXBusinessException ex)
            {
                // The returned log id is formatted into ErrorTicket, so the response points at the
                // stored log entry.
                var errorLogId = LogManager.LogException(ex, 0, clientIpAddress);
                ListExceptionDetails.Add(new ExceptionDetails(ex, ex.Message));
                response.Success = SuccessEnum.BusinessException;
                response.Errors = new List<string> { ex.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorLogId);
            }
            catch (SOLRANEXSystemException exp)
            {
                var errorLogId = LogManager.LogException(exp, 0, clientIpAddress);
                ListExceptionDetails.Add(new ExceptionDetails(exp, exp.Message));
                // System exceptions and any other exception (below) both map to SystemError; only
                // business exceptions get their own status.
                response.Success = SuccessEnum.SystemError;
                response.Errors = new List<string> { exp.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorLogId);
            }
            catch (Exception ex)
            {
                // Log 
                var errorLogId = LogManager.LogException(ex, 0, clientIpAddress);
                ListExceptionDetails.Add(new ExceptionDetails(ex, ex.Message));
                response.Success = SuccessEnum.SystemError;
                response.Errors = new List<string> { ex.Message };
                response.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, errorLogId);
            }

            // Reached on success and failure alike, so no exception from the pipeline leaves this
            // method.
            return response;
        }

        /// <summary>  
        /// Get culture as per language
        /// </summary> 
        protected System.Globalization.CultureInfo GetCulture(CUBELang lang)
        {
            // Any value other than Arabic gets the English culture; a new CultureInfo is built on
            // each call.
            if (lang == CUBELang.Arabic)
            {
                return new System.Globalization.CultureInfo(MwServerConstants.ArCulture);
            }
            else // default is English
            {
                return new System.Globalization.CultureInfo(MwServerConstants.EnCulture);
            }
        }


        /// <summary>  
        /// Get error message as per requested language
        /// </summary>  
        protected string GetErrorMessage(ErrorMessagesEnum messageKey)
        {
            // Uses RequestLanguage, which only reflects the header once ExecuteOperation has set
            // it for the current call.
            return GetErrorMessage(messageKey, this.RequestLanguage);
        }

        /// <summary>  
        /// Get error message as per requested language
        /// </summary>  
        protected string GetErrorMessage(ErrorMessagesEnum messageKey, CUBELang lang)
        {
            CultureInfo ci = GetCulture(lang);
            // ResourceManager looks the key up by the enum member name, falling back from the
            // given culture to the neutral resources when that culture has no entry.
            object message = Common.Constants.Resources.ErrorMessages.ResourceManager.GetObject(messageKey.ToString(), ci);
            if (message != null && !string.IsNullOrWhiteSpace(message.ToString()))
            {
                return message.ToString();
            }
            else
            {
                // Missing or blank text yields the key name itself, e.g. ERR_UNABLE_TO_REVERSE, so
                // callers always get a non-empty string.
                return messageKey.ToString();
            }
        }
    }

    /// <summary>
    /// Exception details
    /// </summary> 
    public class ExceptionDetails
    {
        /// <summary>
        /// Pairs an exception with the message to report; msg is null when omitted.
        /// </summary>
        public ExceptionDetails(Exception ex, string msg = null)
        {
            Exception = ex;
            Message = msg;
        }

        public string Message { get; set; }

        public Exception Exception { get; set; }
    }
}
