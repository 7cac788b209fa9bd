using Common.Message.TerminalMessages;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TerminalDBHelper
    {
        public static List<Terminal> GetAllTerminalsByMerchantRefId(int merchantRefId)
        {
            return DataAccess.Query<Terminal>("SELECT * FROM \"Terminal\" WHERE \"MerchantRefId\" = @merchantRefId", new { merchantRefId });
        }

        public static Terminal GetTerminal(long nodeId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"NodeId\" = @nodeId", new { nodeId });
        }

        public static Terminal GetTerminalByTerminalId(decimal terminalId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"TerminalId\" = @terminalId", new { terminalId });
        }

        /// <summary>
        /// The merchant's first terminal
        /// </summary>
        public static Terminal GetOneDefaultTerminalByMerchantRefId(decimal merchantRefId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"MerchantRefId\" = @merchantRefId ORDER BY \"NodeId\" LIMIT 1", new { merchantRefId });
        }

        /// <summary>
        /// Marks the terminal deleted
        /// </summary>
        public static void DeleteTerminal(Terminal terminal)
        {
            DataAccess.Execute("UPDATE \"Terminal\" SET \"IsDeleted\" = true WHERE \"NodeId\" = @NodeId", new { terminal.NodeId });
        }

        public static List<Terminal> GetAllTerminals()
        {
            return DataAccess.Query<Terminal>("SELECT * FROM \"Terminal\" WHERE NOT \"IsDeleted\" ORDER BY \"NodeId\"");
        }

        public static List<Terminal> GetAllTerminalsByAppVersion(int? appVersionId)
        {
            return DataAccess.Query<Terminal>("SELECT * FROM \"Terminal\" WHERE \"ApplicationVersionId\" = @appVersionId AND NOT \"IsDeleted\" ORDER BY \"NodeId\"", new { appVersionId });
        }

        /// <summary>
        /// The terminals take the application version
        /// </summary>
        public static void UpdateTerminalsApplicationVersion(IEnumerable<int> nodeIds, int appVersionId)
        {
            DataAccess.Execute("UPDATE \"Terminal\" SET \"ApplicationVersionId\" = @appVersionId WHERE \"NodeId\" = ANY(@nodeIds)", new { appVersionId, nodeIds = nodeIds.ToArray() });
        }

        public static List<Terminal> GetAllTerminalsByBank(long? bankId)
        {
            return DataAccess.Query<Terminal>("SELECT * FROM \"Terminal\" WHERE \"BankId\" = @bankId AND NOT \"IsDeleted\" ORDER BY \"NodeId\"", new { bankId });
        }

        /// <summary>
        /// The bank's terminals (any bank's where none is given) whose type is, or is not, a hardware (inventory) type
        /// </summary>
        public static List<Terminal> GetAllTerminalsByBankAndInvetoryAllowed(long? bankId, bool invetoryAllowed)
        {
            return DataAccess.Query<Terminal>("SELECT t.* FROM \"Terminal\" t JOIN \"TerminalType\" tt ON tt.\"Id\" = t.\"TerminalTypeId\" " +
                "WHERE (@bankId::bigint IS NULL OR t.\"BankId\" = @bankId::bigint) AND tt.\"InvetoryAllowed\" = @invetoryAllowed AND NOT t.\"IsDeleted\" ORDER BY t.\"NodeId\"",
                new { bankId, invetoryAllowed });
        }

        public static List<Terminal> GetAllTerminalsByTerminalId(decimal terminalId)
        {
            return DataAccess.Query<Terminal>("SELECT * FROM \"Terminal\" WHERE \"TerminalId\" = @terminalId AND NOT \"IsDeleted\"", new { terminalId });
        }

        /// <summary>
        /// The digital QR terminal of the terminal id, where the merchant is one of its merchants
        /// </summary>
        public static Terminal GetMerchantDigitalQRTerminalByTerminalID(int merchantRefId, decimal terminalId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT t.* FROM \"Terminal\" t WHERE t.\"TerminalId\" = @terminalId AND t.\"TerminalTypeId\" = @digQR AND NOT t.\"IsDeleted\" " +
                "AND EXISTS (SELECT 1 FROM \"TerminalMerchant\" tm WHERE tm.\"NodeId\" = t.\"NodeId\" AND tm.\"MerchantRefId\" = @merchantRefId)",
                new { merchantRefId, terminalId, digQR = (int)TerminalTypes.DigQR });
        }

        public static Terminal GetTerminalByAcquirerTerminalId(string acquirerTerminalId, long bankId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"AcquirerTerminalId\" = @acquirerTerminalId AND \"BankId\" = @bankId AND NOT \"IsDeleted\"",
                new { acquirerTerminalId, bankId });
        }

        /// <summary>
        /// The web terminal that uses the digital QR terminal
        /// </summary>
        public static Terminal GetWebTerminalByQRNode(long nodeId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT * FROM \"Terminal\" WHERE \"DigQRNodeId\" = @nodeId AND \"TerminalTypeId\" = @web AND NOT \"IsDeleted\" ORDER BY \"NodeId\" LIMIT 1",
                new { nodeId, web = (int)TerminalTypes.Web });
        }

        public static void SaveTerminal(Terminal terminal)
        {
            DataAccess.Save(terminal, "NodeId");
        }

        /// <summary>
        /// All the terminals found (for the export), each row carrying the count of all found
        /// </summary>
        public static List<TerminalSearchModel> SearchTerminal(SearchTerminalReq request)
        {
            return Search(request, false);
        }

        /// <summary>
        /// One page of the terminals found, each row carrying the count of all found
        /// </summary>
        public static List<TerminalSearchModel> SearchTerminalGrid(SearchTerminalReq request)
        {
            return Search(request, true);
        }

        /// <summary>
        /// The terminals of the id, name, primary merchant, bank, status, type and serial asked (each may be left out),
        /// with their type, primary merchant and branch, inventory serial, Meeza Digital id and (encrypted) mVisa id
        /// </summary>
        private static List<TerminalSearchModel> Search(SearchTerminalReq request, bool paged)
        {
            return DataAccess.Query<TerminalSearchModel>(
                "SELECT t.\"NodeId\", t.\"TerminalId\", t.\"Name\", t.\"TerminalTypeId\", tt.\"TypeName\" AS \"TerminalType\", i.\"SerialNumber\", " +
                "m.\"MerchantId\", m.\"MerchantRefId\" AS \"MerchantRefID\", m.\"MerchantName\", m.\"IsPayLink\" AS \"MerchantIsPayLink\", t.\"Status\", t.\"IsUpdated\", " +
                "t.\"AcquirerTerminalId\", m.\"Lang\", m.\"Lat\", b.\"Code\" AS \"BranchCode\", w.\"MerchantIdTahweel\" AS \"MeezaDigitalID\", v.\"AccountId\" AS \"mVisaID\", " +
                "t.\"DeployDate\", count(*) OVER ()::int AS \"TotalCount\" FROM \"Terminal\" t " +
                "LEFT JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" AND tm.\"IsPrimary\" " +
                "LEFT JOIN \"Merchant\" m ON m.\"MerchantRefId\" = tm.\"MerchantRefId\" " +
                "LEFT JOIN \"MerchantBranch\" b ON b.\"Id\" = tm.\"MerchantBranchId\" " +
                "LEFT JOIN \"TerminalType\" tt ON tt.\"Id\" = t.\"TerminalTypeId\" " +
                "LEFT JOIN \"InventoryTerminal\" i ON i.\"TerminalNodeId\" = t.\"NodeId\" " +
                "LEFT JOIN \"WalletAccount\" w ON w.\"Id\" = t.\"WalletAccountId\" " +
                "LEFT JOIN \"mVisaAccount\" v ON v.\"Id\" = t.\"mVisaAccountId\" " +
                "WHERE NOT t.\"IsDeleted\" AND (@terminalId::numeric IS NULL OR t.\"TerminalId\" = @terminalId::numeric) " +
                "AND (@name::text IS NULL OR t.\"Name\" ILIKE '%' || @name::text || '%') " +
                "AND (@merchantRefId::int IS NULL OR tm.\"MerchantRefId\" = @merchantRefId::int) " +
                "AND (@bankId::bigint IS NULL OR t.\"BankId\" = @bankId::bigint) " +
                "AND (@status::int IS NULL OR t.\"Status\" = @status::int) " +
                "AND (@typeId::int IS NULL OR t.\"TerminalTypeId\" = @typeId::int) " +
                "AND (@serial::text IS NULL OR i.\"SerialNumber\" ILIKE '%' || @serial::text || '%') " +
                "ORDER BY t.\"NodeId\" DESC OFFSET @start LIMIT @length::int",
                new
                {
                    terminalId = request.TerminalId, name = request.Name, merchantRefId = request.MerchantRefId, bankId = request.BankId, status = request.Status,
                    typeId = request.TerminalTypeId, serial = request.SerialNumber, start = paged ? request.DisplayStart : 0,
                    length = paged && request.DisplayLength > 0 ? request.DisplayLength : (int?)null
                });
        }

        /// <summary>
        /// The terminals related to the digital QR terminal are no longer related to it
        /// </summary>
        public static void DeleteDigitalQRRelativeTerminals(int nodeId)
        {
            DataAccess.Execute("UPDATE \"Terminal\" SET \"DigQRNodeId\" = NULL WHERE \"DigQRNodeId\" = @nodeId", new { nodeId });
        }

        /// <summary>
        /// The mVisa terminals related to the digital QR terminal are no longer related to it
        /// </summary>
        public static void DeleteDigitalQRRelativeTerminalsFormVisa(int nodeId)
        {
            DataAccess.Execute("UPDATE \"Terminal\" SET \"DigQRNodeId\" = NULL WHERE \"DigQRNodeId\" = @nodeId AND \"IsMVisa\"", new { nodeId });
        }

        public static List<Terminal> GetAllTerminalsByMerchantAndTerminalTypeName(int merchantRefId, TerminalTypes terminalType)
        {
            return DataAccess.Query<Terminal>("SELECT t.* FROM \"Terminal\" t JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" WHERE tm.\"MerchantRefId\" = @merchantRefId AND t.\"TerminalTypeId\" = @type", new { merchantRefId, type = (int)terminalType });
        }

        public static int GetMaxTerminalId()
        {
            return DataAccess.QueryFirst<int>("SELECT COALESCE(MAX(\"TerminalId\"), 0)::int FROM \"Terminal\"");
        }

        /// <summary>
        /// The merchant's digital QR terminal
        /// </summary>
        public static Terminal GetMerchantDigitalQRTerminal(int merchantRefId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT t.* FROM \"Terminal\" t JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" WHERE tm.\"MerchantRefId\" = @merchantRefId AND t.\"TerminalTypeId\" = @digitalQR ORDER BY t.\"NodeId\" LIMIT 1", new { merchantRefId, digitalQR = (int)TerminalTypes.DigQR });
        }

        /// <summary>
        /// The merchant's digital QR terminal that no channel (mVisa) uses
        /// </summary>
        public static Terminal GetMerchantDigitalQRTerminalWithNoChannel(int merchantRefId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT t.* FROM \"Terminal\" t JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" WHERE tm.\"MerchantRefId\" = @merchantRefId AND t.\"TerminalTypeId\" = @digitalQR AND NOT t.\"IsMVisa\" ORDER BY t.\"NodeId\" LIMIT 1", new { merchantRefId, digitalQR = (int)TerminalTypes.DigQR });
        }

        /// <summary>
        /// Suspends (or resumes) the mVisa and the wallet service of the merchant's digital QR terminals
        /// </summary>
        public static void SuspendServiceDigitalQRTerminalByMerchantRefId(int merchantRefId, bool suspendmVisa, bool suspendService)
        {
            DataAccess.Execute("UPDATE \"Terminal\" t SET \"SuspendmVisa\" = @suspendmVisa, \"SuspendTahweel\" = @suspendService FROM \"TerminalMerchant\" tm WHERE tm.\"NodeId\" = t.\"NodeId\" AND tm.\"MerchantRefId\" = @merchantRefId AND t.\"TerminalTypeId\" = @digitalQR", new { merchantRefId, suspendmVisa, suspendService, digitalQR = (int)TerminalTypes.DigQR });
        }

        /// <summary>
        /// The terminal of the terminal id with its merchant (the primary one first) and whether it is its merchant's primary one
        /// </summary>
        public static TerminalR2P GetTerminalR2PByTerminalId(decimal terminalId)
        {
            return DataAccess.QueryFirst<TerminalR2P>("SELECT t.\"TerminalId\" AS \"TerminalID\", t.\"Status\", t.\"TerminalTypeId\", COALESCE(tm.\"IsPrimary\", false) AS \"IsPrimary\", COALESCE(tm.\"MerchantRefId\", 0) AS \"MerchantRefId\" FROM \"Terminal\" t " +
                "LEFT JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" WHERE t.\"TerminalId\" = @terminalId AND NOT t.\"IsDeleted\" ORDER BY tm.\"IsPrimary\" DESC LIMIT 1", new { terminalId });
        }

        /// <summary>
        /// The (not deleted) terminal of the mVisa account with the given encrypted account id
        /// </summary>
        public static Terminal GetTerminalBymVisaAccountId(string encryptedmVisaAccountId)
        {
            return DataAccess.QueryFirst<Terminal>("SELECT t.* FROM \"Terminal\" t JOIN \"mVisaAccount\" a ON a.\"Id\" = t.\"mVisaAccountId\" " +
                "WHERE a.\"AccountId\" = @encryptedmVisaAccountId AND NOT t.\"IsDeleted\" ORDER BY t.\"NodeId\" LIMIT 1", new { encryptedmVisaAccountId });
        }
    }
}
