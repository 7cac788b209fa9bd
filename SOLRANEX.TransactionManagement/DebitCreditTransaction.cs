/*
 * Binds the generic DebitCreditTransaction operation to DebitCreditTransactionReq and
 * DebitCreditTransactionRes, so callers can use it without supplying type arguments.
 */
namespace SOLRANEX.TransactionManagement
{
    using System.Transactions;
    using Common.Constants;
    using Common.DbPropertyLayer;
    using Common.Exceptions;
    using Common.Message.Framework.core;
    using Common.Message.Mobile;
    using Common.Message.TransactionMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Manager;
    using SOLRANEX.DBHelper;
    using Utilities;

    /// <summary>
    /// Adds no members, so all of its behaviour comes from the generic base with these two type
    /// arguments.
    /// </summary>
    public class DebitCreditTransaction : DebitCreditTransaction<DebitCreditTransactionReq, DebitCreditTransactionRes>
    {
    }
}
