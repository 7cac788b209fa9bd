using Common.Message.CubeMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class BankCommunicatorFactory
    {
        public BankCommunicator GetBank(long bankId)
        {
            return DataAccess.QueryFirst<BankCommunicator>("SELECT * FROM \"BankCommunicator\" WHERE \"BankId\" = @bankId", new { bankId });
        }
    }
}
