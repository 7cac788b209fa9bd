using System.Linq;
using Common.Constants;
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
            var factory = new HostsCommunicatorFactory
            {
                HostsList = DataAccess.Query<HostsCommunicator>("SELECT *, \"ServerIp1\" AS \"ServerIP\", \"ServerPort1\" AS \"ServerPort\", " +
                    "COALESCE(\"CommunicationMessageFormatId\", 0) AS \"MessageFormat\" FROM \"Host\"")
            };
            // the hosts are kept as the communicators that talk to them
            factory.HostsList = factory.HostsList.Select(h => factory.GetHost(h.HostID) ?? h).ToList();
            HostsFactory = factory;
            BankFactory = new BankCommunicatorFactory();
            MiGSHostId = factory.HostsList.Where(h => h.MessageFormat == MessageFormat.MiGS).Select(h => h.HostID).FirstOrDefault();
        }

        /// <summary>
        /// The MiGS host, where a card sale goes when its own host cannot be reached; 0 when there is none
        /// </summary>
        public int MiGSHostId { get; set; }
    }
}
