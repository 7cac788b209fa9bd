/*
 * Declares a keep-alive operation that adds nothing to TransformOperationBase; the non-generic
 * class only fixes its request and response types.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.UserManagement
{
    public class SessionKeepAlive : SessionKeepAlive<SessionKeepAliveReq, SessionKeepAliveRes>
    {

    }

    public class SessionKeepAlive<T, R> : TransformOperationBase<T, R>
        where T : SessionKeepAliveReq, new()
        where R : SessionKeepAliveRes, new()
    {
    }
}
