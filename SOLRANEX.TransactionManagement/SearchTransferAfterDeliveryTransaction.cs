/*
 * Closes the generic SearchTransferAfterDeliveryTransaction over its request and response message
 * types, adding no members.
 */
namespace SOLRANEX.TransactionManagement
{
    public class SearchTransferAfterDeliveryTransaction : SearchTransferAfterDeliveryTransaction<Common.Message.TransactionMessages.SearchTransferAfterDeliveryTransactionReq, Common.Message.TransactionMessages.SearchTransferAfterDeliveryTransactionRes>
    {

    }
}
