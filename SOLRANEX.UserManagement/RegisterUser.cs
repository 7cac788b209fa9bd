/*
 * Creates a membership account and puts it in the requested role. It then reads back the profile
 * row that account creation made, fills in the remaining fields and saves it. ValidateRequest
 * refuses a blank name, an empty password or a name already in use.
 */
using System;
using System.Web.Security;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using WebMatrix.WebData;

namespace SOLRANEX.UserManagement
{
    public class RegisterUser : RegisterUser<RegisterUserReq, RegisterUserRes>
    {
    }

    /// <summary>
    /// Makes a user account with its password and role, and its profile
    /// </summary>
    public class RegisterUser<T, R> : TransformOperationBase<T, R>
        where T : RegisterUserReq, new()
        where R : RegisterUserRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // The name must hold non-space text, while the password only has to be non-empty, so a
            // password of spaces passes.
            if (string.IsNullOrWhiteSpace(requestParameter.UserName) || string.IsNullOrEmpty(requestParameter.Password))
            {
                throw new SOLRANEXSystemException(BusinessExceptionConstants.SetUserNameAndPassword);
            }
            // Checking here turns a duplicate name into a clear business error instead of a
            // failure inside account creation.
            if (WebSecurity.UserExists(requestParameter.UserName))
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.UserNameExists);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            WebSecurity.CreateUserAndAccount(requestParameter.UserName, requestParameter.Password);
            Roles.AddUserToRole(requestParameter.UserName, requestParameter.UserRole);
            // The profile is read by name because CreateUserAndAccount made its row. The
            // assignments below complete it.
            var user = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);
            user.UserType = requestParameter.UserRole;
            user.BankId = requestParameter.BankId;
            user.FullName = requestParameter.FullName;
            user.Email = requestParameter.Email;
            user.Phone = requestParameter.Phone;
            user.NotificationMethod = requestParameter.NotificationMethod;
            user.TerminalNodeId = (int?)requestParameter.TerminalNodeId;
            // A MerchantRefId of 0 means no merchant and is stored as null, e.g. 0 becomes null
            // and 57 stays 57.
            user.MerchantRefId = requestParameter.MerchantRefId == 0 ? (int?)null : requestParameter.MerchantRefId;
            // A new account starts Active, with the server's local time as its creation date.
            user.Status = (int)UserStatus.Active;
            user.CreationDate = DateTime.Now;
            UserProfileDBHelper.SaveUserProfile(user);
            responseParameter.UserId = user.UserId;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
