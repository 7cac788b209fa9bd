/*
 * Exposes a non-generic settlement fetch by binding FetchMerchantSettlementLibya to
 * FetchMerchantSettlementReq and FetchMerchantSettlementRes.
 */
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TransactionManagement
{
    public class FetchMerchantSettlementLibya :
        FetchMerchantSettlementLibya<FetchMerchantSettlementReq, FetchMerchantSettlementRes>
    {
    }
}
