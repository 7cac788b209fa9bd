/*
 * Binds the generic SaveBulkMerchant operation to the concrete SaveBulkMerchantReq and
 * SaveBulkMerchantRes message types, adding no behaviour of its own.
 */
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.TerminalManagement;
using SOLRANEX.UserManagement;
using System.Transactions;

namespace SOLRANEX.MerchantManagement
{
    public class SaveBulkMerchant : SaveBulkMerchant<SaveBulkMerchantReq, SaveBulkMerchantRes>
    {

    }
}
