/*
 * Binds the generic ValidateOtp operation to the YallaBill ValidateOtpReq and ValidateOtpRes
 * message types, so callers can use it without type arguments.
 */
using Framework.Core;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Framework.Manager;
using Framework.Definitions;
using Framework.Definitions.YallaBill;
using Common.Message.YallaBillMessages;

namespace SOLRANEX.YallaBillManagement
{
    public class ValidateOtp : ValidateOtp<ValidateOtpReq, ValidateOtpRes>
    {
    }
}
