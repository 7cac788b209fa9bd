/*
 * Closes the generic SaveBulkR2P operation over the SaveBulkR2PReq and SaveBulkR2PRes message
 * types, so callers can use it without type arguments.
 */
using System.IO.Compression;

using Common.Message.MerchantMessages;
using Framework.Definitions.Transform;
using Framework.Core;
using SOLRANEX.DBHelper;

using Common.DbPropertyLayer;
using Framework.Manager;
using Common.Exceptions;
using SOLRANEX.Security;
using Common.Constants;
using Framework.Definitions;


namespace SOLRANEX.MerchantManagement
{
    public class SaveBulkR2P
       : SaveBulkR2P<SaveBulkR2PReq, SaveBulkR2PRes>
    { }
}
