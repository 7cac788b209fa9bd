using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Framework.Definitions;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The answers that the pay-link operations hand on to: another operation's, run for the merchant's terminal that the
    /// pay-link checks let in (its refusal is the pay-link answer's message), and the invoice cloud's
    /// </summary>
    public static class PayLinkAnswers
    {
        /// <summary>
        /// The operation's answer where it succeeded, else its errors as a business refusal
        /// </summary>
        public static TResponse Succeeded<TResponse>(TResponse response) where TResponse : ResponseBase
        {
            if (response.Success != SuccessEnum.Success)
            {
                throw new SOLRANEXBusinessException(response.Errors != null && response.Errors.Any() ? string.Join(",", response.Errors) : response.Success.ToString());
            }
            return response;
        }

        /// <summary>
        /// An outside service's answer, else ServerConnectionError where it gave none, or its message where it refused
        /// </summary>
        public static TAnswer Answered<TAnswer>(TAnswer answer, bool success, string message)
        {
            if (answer == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            if (!success)
            {
                throw new SOLRANEXBusinessException(message);
            }
            return answer;
        }
    }
}
