/*
 * Closes SaveBulkRefund<T, R> over SaveBulkRefundReq and SaveBulkRefundRes, so callers can create
 * the operation without giving type arguments.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.MerchantMessages;
using Common.Message.TransactionMessages;
using Framework.Core;
using Hangfire;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;

namespace SOLRANEX.MerchantManagement
{
    public class SaveBulkRefund : SaveBulkRefund<SaveBulkRefundReq, SaveBulkRefundRes>
    {
    }
}
