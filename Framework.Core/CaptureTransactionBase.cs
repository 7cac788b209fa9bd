/*
 * Closes the generic capture transaction base over its default request and response message types.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.Framework.core;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    public class CaptureTransactionBase : CaptureTransactionBase<CaptureTransactionBaseReq, CaptureTransactionBaseRes>
    {

    }
}
