/*
 * Fixes the customer receipt fetch to its standard request and response types.
 */
using Common.Message.TransactionMessages;

namespace Framework.Core
{
    public class FetchCustomerReceipt : FetchCustomerReceipt<FetchCustomerReceiptReq, FetchCustomerReceiptRes>
    {
    }
}
