using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;

namespace Framework.Core
{
    /// <summary>
    /// The middleware server's state: the hosts it talks to, loaded from the database on first use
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
                HostsList = DataAccess.Query<HostsCommunicator>("SELECT * FROM \"HostsCommunicator\"")
            };
            BankFactory = new BankCommunicatorFactory();
        }
    }
}
