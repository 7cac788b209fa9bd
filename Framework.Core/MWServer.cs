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

        /// <summary>
        /// The hosts are read again when one is saved: two saves at once read and set them one after the other, so that the
        /// last list set holds both
        /// </summary>
        private static readonly object InitLock = new object();

        public void InitMWServer(string applicationPath)
        {
            lock (InitLock)
            {
                var factory = new HostsCommunicatorFactory
                {
                    HostsList = DataAccess.Query<HostsCommunicator>("SELECT *, \"ServerIp1\" AS \"ServerIP\", \"ServerPort1\" AS \"ServerPort\", " +
                        "COALESCE(\"CommunicationMessageFormatId\", 0) AS \"MessageFormat\" FROM \"Host\"")
                };
                // the hosts are kept as the communicators that talk to them
                factory.HostsList = factory.HostsList.Select(h => factory.GetHost(h.HostID) ?? h).ToList();
                // a host read again keeps the API user and key that MoMo Pay gave it: the requests that wait for MoMo Pay's callback use them
                foreach (var host in factory.HostsList)
                {
                    var previous = HostsFactory?.HostsList.FirstOrDefault(h => h.HostID == host.HostID);
                    host.APIUserId = host.APIUserId ?? previous?.APIUserId;
                    host.APIUserPassword = host.APIUserPassword ?? previous?.APIUserPassword;
                }
                HostsFactory = factory;
                BankFactory = new BankCommunicatorFactory();
                MiGSHostId = factory.HostsList.Where(h => h.MessageFormat == MessageFormat.MiGS).Select(h => h.HostID).FirstOrDefault();
            }
        }

        /// <summary>
        /// The MiGS host, where a card sale goes when its own host cannot be reached; 0 when there is none
        /// </summary>
        public int MiGSHostId { get; set; }
    }
}
