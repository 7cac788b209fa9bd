/*
 * Binds the generic ValidateOtp operation to the ValidateOtpReq and ValidateOtpRes types.
 */
using Common.Message.UserMessages;

namespace SOLRANEX.UserManagement
{
    public class ValidateOtp :  ValidateOtp<ValidateOtpReq, ValidateOtpRes>
    {
    }
}
