/*
 * Exposes the merchant settlement operation as a concrete class. It fixes the generic
 * FetchMerchantSettlement to the FetchMerchantSettlementReq and FetchMerchantSettlementRes message
 * types and adds no behaviour of its own.
 */
using System.Data.Common;
using System.Transactions;
using Framework.Core;
using Common.Message;
using Common.Constants;
using Common.Exceptions;

using Common.Structure;
using Common.Message.NotificationMessages;
using SOLRANEX.DBHelper;
using Framework.Manager;
using Common.Message.TransactionMessages;
using Common.Structure.Parser;
using Common.DbPropertyLayer;
using Framework.Definitions;
using Common.Message.MobileMessages;
using Newtonsoft.Json;
using Common.Helpers;
using SOLRANEX.Security;

namespace SOLRANEX.TransactionManagement
{
    public class FetchMerchantSettlement : FetchMerchantSettlement<FetchMerchantSettlementReq, FetchMerchantSettlementRes>
    {
    }
}
