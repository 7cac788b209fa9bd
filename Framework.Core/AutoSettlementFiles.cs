/*
 * Binds the generic auto-settlement transaction service to its concrete request and response
 * types.
 */
using Common.Message.Framework.core;

namespace Framework.Core
{
    public class AddAutoSettlementTxnService : AddAutoSettlementTxnService<AddAutoSettlementTransactionServiceReq, AddAutoSettlementTransactionServiceRes> { }
}
