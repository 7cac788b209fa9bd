/*
 * Exposes the IBank contract with a single Fetch call, which the YallaBill base serves by building
 * a new FetchBank operation and returning its response.
 */
using Framework.Interfaces;
using SOLRANEX.YallaBillManagement;
using Common.Message.YallaBillMessages;
using SOLRANEX.Services.Interfaces.YallaBill;
using System.ServiceModel;

namespace SOLRANEX.Services.YallaBill
{
    public class BankService : YallaBillServiceBase, IBank
    {
        #region IBank Members

        public FetchBankRes Fetch(FetchBankReq request)
        {
            return ExecuteOperation<FetchBank, FetchBankReq, FetchBankRes>(request);
        }

        #endregion
    }
}
