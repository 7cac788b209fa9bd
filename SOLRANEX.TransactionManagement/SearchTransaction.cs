/*
 * Declares SearchTransaction, which fixes the generic SearchTransaction operation to the
 * SearchTransactionReq and SearchTransactionRes message types.
 */
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Common.Message.SystemMessages;
using Common.Message.TransactionMessages;
using SOLRANEX.DBHelper;
using Common.DbPropertyLayer;
using Common.Definitions;
using Common.Constants;
using Common.MessageSerializer;
using Common.Exceptions;
using Framework.Definitions.Transform;

namespace SOLRANEX.TransactionManagement
{
    #region Legacy

    public class SearchTransaction : SearchTransaction<SearchTransactionReq, SearchTransactionRes>
    {
        public SearchTransaction() : base()
        {
        }
    }

    #endregion Legacy
}
