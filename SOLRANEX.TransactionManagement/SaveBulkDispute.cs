/*
 * Supplies the concrete request and response types for the bulk dispute save operation.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;

namespace SOLRANEX.TransactionManagement
{
    public class SaveBulkDispute : SaveBulkDispute<Common.Message.TransactionMessages.SaveBulkDisputeReq
        , Common.Message.TransactionMessages.SaveBulkDisputeRes> { }
}
