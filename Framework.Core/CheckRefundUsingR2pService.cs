/*
 * Gives the generic refund check over the R2P request and response types a non-generic form, so
 * callers need no type arguments.
 */
using Common.Message.MoMoPayManagement;
using Common.Constants;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;
using Common.Exceptions;
using Framework.Manager;
using SOLRANEX.Adapters;
using System.Transactions;
using Newtonsoft.Json;
using Framework.Definitions;

namespace Framework.Core
{
    public class CheckRefundUsingR2pService : CheckRefundUsingR2pService<CheckRefundUsingR2pReq, CheckRefundUsingR2pRes>
    {
    }
}
