using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;

namespace Framework.Core
{
    /// <summary>
    /// The middleware server's state: the hosts it talks to, loaded from the hosts table on first use and again when a host is saved
    /// </summary>
    public class MWServer
    {
        private static MWServer instance;

        public static MWServer Instance
        {
            get
            {
                if (instance == null)
                {
                    var server = new MWServer();
                    server.InitMWServer(null);
                    instance = server;
                }
                return instance;
            }
        }

        public HostsCommunicatorFactory HostsFactory { get; set; }

        public BankCommunicatorFactory BankFactory { get; set; }

        public void InitMWServer(string applicationPath)
        {
            HostsFactory = new HostsCommunicatorFactory
            {
                HostsList = DataAccess.Query<HostsCommunicator>("SELECT *, \"ServerIp1\" AS \"ServerIP\", \"ServerPort1\" AS \"ServerPort\", " +
                    "COALESCE(\"CommunicationMessageFormatId\", 0) AS \"MessageFormat\" FROM \"Host\"")
            };
            BankFactory = new BankCommunicatorFactory();
        }
    }
}
