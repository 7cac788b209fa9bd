/*
 * Binds the generic ResetPassword operation to its request and response messages.
 */
using Common.Message.UserMessages;

namespace SOLRANEX.UserManagement
{
    public class ResetPassword : ResetPassword<ResetPasswordReq, ResetPasswordRes>
    {
    }
}
