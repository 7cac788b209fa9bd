using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;

namespace Framework.Core
{
    /// <summary>
    /// The pay-link operations that the merchant app calls. A signed-in user's request carries the user's API token (the header
    /// AuthorizationHeader, which Login answers) and is signed with the user's secure-hash key; PayLinkOperationBase checks it with its
    /// merchant and terminal. A request made before a merchant is known (sign-in, the MoMo Pay accounts, the country and currency
    /// lookups) names no merchant or terminal: it is anonymous and only its own fields are checked
    /// </summary>
    public abstract class MerchantAppOperationBase<T, R> : PayLinkOperationBase<T, R>
        where T : PayLinkRequestBase, new()
        where R : PayLinkResponseBase, new()
    {
        /// <summary>
        /// The request names no merchant or terminal (an anonymous request)
        /// </summary>
        protected virtual bool WithoutTerminal { get { return false; } }

        /// <summary>
        /// Only a signed-in user (its API token) may make the request
        /// </summary>
        protected virtual bool RequiresUser { get { return false; } }

        public override bool AllowAnonymous
        {
            get { return WithoutTerminal || base.AllowAnonymous; }
            set { base.AllowAnonymous = value; }
        }

        protected override void ValidateRequest(T requestParameter)
        {
            if (!WithoutTerminal)
            {
                base.ValidateRequest(requestParameter);
                return;
            }
            if (requestParameter == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            CheckRequiredFields(requestParameter);
            if (errors.Any())
            {
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, string.Join(",", errors)));
            }
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (WithoutTerminal)
            {
                FillInternalRequest(requestParameter);
                GetSystemMode();
                return;
            }
            base.BeforeExecute(requestParameter, responseParameter);
            if (RequiresUser && (RequestAuthType != AuthType.APIToken || RequestUser == null))
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
            }
        }

        /// <summary>
        /// Adds the name of the field to the required fields missing where its value is empty
        /// </summary>
        protected void Require(string value, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                errors.Add(fieldName);
            }
        }
    }
}
