/*
 * Voids an authorization transaction for a caller who supplies a user name and password. The
 * credentials are checked against the user profile store and the ASP.NET membership provider. The
 * transaction id and network reference are then handed to VoidAuthTransactionBase, and its result
 * fields are copied onto the response. VoidAuthTransaction only closes the generic VoidTransaction
 * over its request and response types.
 */
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using SOLRANEX.Security.BAL.Users;
using System.Web.Security;
using WebMatrix.WebData;


namespace SOLRANEX.TransactionManagement
{
    public class VoidAuthTransaction : VoidTransaction<VoidAuthTransactionReq, VoidAuthTransactionRes>
    {
    }

    public class VoidTransaction<T, R> : TransformOperationBase<T, R> where T : VoidAuthTransactionReq, new() where R : VoidAuthTransactionRes, new()
    {
        private Common.DbPropertyLayer.Merchant cuurentMerchant;
        private bool isShadowUpdated;

        /// <summary>
        /// CheckSystemMode and IsRefund both return true for every request.
        /// </summary>
        protected override bool CheckSystemMode
        {
            get { return true; }
        }

        protected override bool IsRefund
        {
            get { return true; }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Both credentials are required before any lookup is made.
            if (string.IsNullOrEmpty(requestParameter.UserName) || string.IsNullOrEmpty(requestParameter.UserPassword))
            {
                throw new SOLRANEXBusinessException(Common.Constants.BusinessExceptionConstants.SetUserNameAndPassword);
            }

            var userProfile = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);

            if (userProfile == null)
            {
                throw new SOLRANEXBusinessException(Common.Constants.BusinessExceptionConstants.InvalidUserName);
            }
 
            // The password is checked through the configured membership provider. A failure raises
            // the same InvalidUserName error as an unknown user, so callers cannot tell the two
            // cases apart.
            if (!Membership.Provider.ValidateUser(requestParameter.UserName, requestParameter.UserPassword))
            {
                throw new SOLRANEXBusinessException(Common.Constants.BusinessExceptionConstants.InvalidUserName);
            }


            // Only TransactionId and NetworkReference are passed on, not the credentials.
            VoidAuthTransactionBase voidAuthTransactionBase = new VoidAuthTransactionBase();
            Common.Message.Framework.core.VoidAuthTransactionBaseReq voidAuthTransactionBaseRequest = new Common.Message.Framework.core.VoidAuthTransactionBaseReq();
            voidAuthTransactionBaseRequest.TransactionId = requestParameter.TransactionId;

            voidAuthTransactionBaseRequest.NetworkReference = requestParameter.NetworkReference;

            // The void itself runs as a separate VoidAuthTransactionBase operation. Its
            // ErrorTicket, Errors, ExternalTxnId and Success values are then assigned to this
            // response as they are.
            VoidAuthTransactionBaseRes voidAuthTransactionResponse = voidAuthTransactionBase.ExecuteOperation(voidAuthTransactionBaseRequest);

            responseParameter.ErrorTicket = voidAuthTransactionResponse.ErrorTicket;
            responseParameter.Errors = voidAuthTransactionResponse.Errors;
            responseParameter.ExternalTxnId = voidAuthTransactionResponse.ExternalTxnId;
            responseParameter.Success = voidAuthTransactionResponse.Success;
        }
    }
}
