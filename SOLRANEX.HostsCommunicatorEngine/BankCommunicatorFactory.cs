using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class BankCommunicatorFactory
    {
        /// <summary>
        /// The bank (its name and whether it is active) with its hosts' order
        /// </summary>
        public BankCommunicator GetBank(long? bankId)
        {
            return DataAccess.QueryFirst<BankCommunicator>("SELECT b.\"Id\" AS \"BankId\", b.\"Name\", b.\"IsActive\", c.\"HostsOrderEcommerce\", c.\"HostsOrderPOS\" " +
                "FROM \"Bank\" b LEFT JOIN \"BankCommunicator\" c ON c.\"BankId\" = b.\"Id\" WHERE b.\"Id\" = @bankId", new { bankId });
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
