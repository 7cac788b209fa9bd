using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.HostMessages;

namespace SOLRANEX.DBHelper
{
    public static class HostsDBHelper
    {
        public static List<Host> GetAllHosts()
        {
            return DataAccess.Query<Host>("SELECT * FROM \"Host\" ORDER BY \"HostId\"");
        }

        /// <summary>
        /// The hosts that serve the bank
        /// </summary>
        public static List<Host> GetAllHostsByBank(long bankId)
        {
            return DataAccess.Query<Host>("SELECT h.* FROM \"Host\" h WHERE h.\"BankId\" = @bankId OR EXISTS " +
                "(SELECT 1 FROM \"BankHost\" b WHERE b.\"HostRefId\" = h.\"HostRefId\" AND b.\"BankId\" = @bankId) ORDER BY h.\"HostId\"", new { bankId });
        }

        public static List<Host> GetAllGetways()
        {
            return DataAccess.Query<Host>("SELECT * FROM \"Host\" WHERE \"IsGateway\" ORDER BY \"HostId\"");
        }

        /// <summary>
        /// The gateways that speak MiGS or MPGS
        /// </summary>
        public static List<Host> GetAllGetwaysMigsMpgs()
        {
            return DataAccess.Query<Host>("SELECT * FROM \"Host\" WHERE \"IsGateway\" AND \"CommunicationMessageFormatId\" IN (@migs, @mpgs) ORDER BY \"HostId\"",
                new { migs = (int)MessageFormat.MiGS, mpgs = (int)MessageFormat.MPGS });
        }

        public static Host GetHost(long hostRefId)
        {
            return DataAccess.QueryFirst<Host>("SELECT * FROM \"Host\" WHERE \"HostRefId\" = @hostRefId", new { hostRefId });
        }

        public static Host GetHostByHostId(int hostId)
        {
            return DataAccess.QueryFirst<Host>("SELECT * FROM \"Host\" WHERE \"HostId\" = @hostId", new { hostId });
        }

        public static Host GetHostByName(string hostName)
        {
            return DataAccess.QueryFirst<Host>("SELECT * FROM \"Host\" WHERE \"HostName\" = @hostName", new { hostName });
        }

        /// <summary>
        /// The next host id that no host has
        /// </summary>
        public static int GetAvailableHostId()
        {
            return DataAccess.QueryFirst<int>("SELECT COALESCE(MAX(\"HostId\"), 0) + 1 FROM \"Host\"");
        }

        /// <summary>
        /// Adds the host, or updates it where it has a ref id; returns its ref id
        /// </summary>
        public static int SaveHost(Host host)
        {
            return (int)DataAccess.Save(host, "HostRefId", "TotalCount");
        }

        /// <summary>
        /// The hosts of the name, id and kind asked (each may be left out), one page of them, each row carrying the count of all found
        /// </summary>
        public static List<Host> SearchHosts(SearchHostReq request)
        {
            return DataAccess.Query<Host>(
                "SELECT *, count(*) OVER ()::int AS \"TotalCount\" FROM (SELECT * FROM \"Host\") h WHERE (@name::text IS NULL OR \"HostName\" ILIKE '%' || @name::text || '%') " +
                "AND (@id::int IS NULL OR \"HostId\" = @id::int) AND (@gateway::boolean IS NULL OR \"IsGateway\" = @gateway::boolean) " +
                "ORDER BY \"HostId\" OFFSET @start LIMIT @length::int",
                new { name = request.HostName, id = request.HostId, gateway = request.IsGateway, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }

        /// <summary>
        /// Whether a merchant's account names the host through its bank
        /// </summary>
        public static bool ValidateHostWithMerchant(ValidateHostWithMerchantReq request)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"BankHost\" b WHERE b.\"HostRefId\" = @hostRefId AND (" +
                "EXISTS (SELECT 1 FROM \"MPGSAccount\" a WHERE a.\"BankHostId\" = b.\"Id\") OR EXISTS (SELECT 1 FROM \"MiGSAccount\" a WHERE a.\"BankHostId\" = b.\"Id\") " +
                "OR EXISTS (SELECT 1 FROM \"CyberSourceAccount\" a WHERE a.\"BankHostId\" = b.\"Id\")))", new { hostRefId = request.HostRefId });
        }
    }
}
