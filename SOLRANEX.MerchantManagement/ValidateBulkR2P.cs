/*
 * Binds the generic ValidateBulkR2P base to the concrete ValidateBulkR2PReq and ValidateBulkR2PRes
 * message types, giving a non-generic class with a parameterless constructor.
 */
using Common.Message.MerchantMessages;
using System.Collections.Concurrent;
using System.Data.SqlTypes;
using System.Runtime.Serialization.Json;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    public class ValidateBulkR2P : ValidateBulkR2P<ValidateBulkR2PReq, ValidateBulkR2PRes>
	{
        public ValidateBulkR2P()
		{ }
    }
}
