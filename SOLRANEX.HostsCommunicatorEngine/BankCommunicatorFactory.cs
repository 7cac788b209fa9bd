using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class BankCommunicatorFactory
    {
        public BankCommunicator GetBank(long? bankId)
        {
            return DataAccess.QueryFirst<BankCommunicator>("SELECT * FROM \"BankCommunicator\" WHERE \"BankId\" = @bankId", new { bankId });
        }

        /// <summary>
        /// The banks, read afresh each time
        /// </summary>
        public List<Bank> BankList
        {
            get { return DataAccess.Query<Bank>("SELECT * FROM \"Bank\" ORDER BY \"Id\""); }
        }
    }
}
