/*
 * Exposes the IUser contract for login, OTP validation and sign-out, each mapped to its own
 * operation class through the YallaBill base. Because every call gets a new service and operation
 * instance, nothing in this class links a login to a later ValidateOtp or SignOut.
 */
using Framework.Interfaces;
using SOLRANEX.YallaBillManagement;
using Common.Message.YallaBillMessages;
using SOLRANEX.Services.Interfaces.YallaBill;
using System.ServiceModel;

namespace SOLRANEX.Services.YallaBill
{
    public class UserService : YallaBillServiceBase, IUser
    {
        #region IUser Members

        public UserLoginRes UserLogin(UserLoginReq request)
        {
            return ExecuteOperation<UserLogin, UserLoginReq, UserLoginRes>(request);
        }

        public ValidateOtpRes ValidateOtp(ValidateOtpReq request)
        {
            return ExecuteOperation<ValidateOtp, ValidateOtpReq, ValidateOtpRes>(request);
        }

        public SignOutRes SignOut(SignOutReq request)
        {
            return ExecuteOperation<SignOut, SignOutReq, SignOutRes>(request);
        }

        #endregion
    }
}
