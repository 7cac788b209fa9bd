/*
 * Fixes the generic refund operation to RefundTransactionReq and RefundTransactionRes, so it can
 * be created with a parameterless constructor.
 */
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.TransactionManagement
{
    public class RefundTransaction : RefundTransaction<RefundTransactionReq, RefundTransactionRes>
    {
        public RefundTransaction()
        {
        }
    }
}
