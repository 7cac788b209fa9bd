/*
 * Binds the generic GetBraroNiaCode operation to its concrete request and response message types.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    public class GetBraroNiaCode : GetBraroNiaCode<GetBraroNiaCodeReq, GetBraroNiaCodeRes>
    {
    }
}
