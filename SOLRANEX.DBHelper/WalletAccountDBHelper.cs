/*
 * Reads and saves WalletAccount rows through DataAccess with quoted-identifier SQL. The two
 * searches go from Terminal to TerminalMerchant to Merchant and join the wallet each terminal
 * points at, so a wallet shared by several terminals appears once per terminal. In both searches,
 * a MerchantRefId of 0 turns the merchant filter off, and a null MerchantBranchId or BankId turns
 * that filter off. Rows come with parent wallets first, then by TerminalId. The merchant-scoped
 * lookup gives no row for a wallet that none of that merchant's terminals use.
 */
using System.Collections.Generic;
using System;
using Common.Message.MerchantMessages;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class WalletAccountDBHelper
    {
        public static WalletAccount GetWalletAccountById(long id)
        {
            // Matches the id alone, so unlike GetAllWalletAccount a row with IsDeleted set is
            // still returned.
            return DataAccess.QueryFirst<WalletAccount>("SELECT * FROM \"WalletAccount\" WHERE \"Id\" = @id", new { id });
        }
        /// <summary>
        /// The wallets of the terminals (of the merchant, branch and bank where given): the parent first
        /// </summary>
        public static List<ParentChildWallet> GetParentChildWalletSearch(GetParentChildWalletReq requestParameter)
        {
            // COUNT(*) OVER () puts the number of matching rows on every row: 3 matching terminals
            // give TotalCount 3 on each. The ::bigint casts give the branch and bank parameters a
            // type, so a null one can still be compared.
            return DataAccess.Query<ParentChildWallet>("SELECT w.*, t.\"TerminalId\"::text AS \"TerminalId\", m.\"MerchantName\" AS \"Name\", t.\"mVisaAccountId\"::text AS \"mVisaAccountId\", t.\"IsMVisa\" AS \"mVisaMerchantTerminal\", " +
                "t.\"DeployDate\", COUNT(*) OVER ()::int AS \"TotalCount\" FROM \"Terminal\" t JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" JOIN \"Merchant\" m ON m.\"MerchantRefId\" = tm.\"MerchantRefId\" " +
                "JOIN \"WalletAccount\" w ON w.\"Id\" = t.\"WalletAccountId\" WHERE (@MerchantRefId = 0 OR tm.\"MerchantRefId\" = @MerchantRefId) " +
                "AND (@MerchantBranchId::bigint IS NULL OR tm.\"MerchantBranchId\" = @MerchantBranchId::bigint) AND (@BankId::bigint IS NULL OR m.\"BankId\" = @BankId::bigint) ORDER BY w.\"IsParent\" DESC, t.\"TerminalId\"",
                requestParameter);
        }

        public static long SaveWalletAccount(WalletAccount walletAccount)
        {
            return DataAccess.Save(walletAccount, "Id");
        }
        /// <summary>
        /// The wallets of the terminals (of the merchant, branch and bank where given) with their merchant's code-tag data: the parent first
        /// </summary>
        public static List<WalletAccountFullInformation> GetAllWalletAccount(GetParentChildWalletReq requestParameter)
        {
            // The LEFT JOIN keeps terminals that have no mVisa account, and their mVisaAccountId
            // is then null. Deleted wallets are left out.
            return DataAccess.Query<WalletAccountFullInformation>("SELECT m.\"MerchantId\", m.\"MerchantName\", m.\"CategoryCodeId\", m.\"StateId\", m.\"BankId\", t.\"IsMVisa\" AS \"IsmVisa\", t.\"IsTahweel\", " +
                "w.\"MobileNumber\", w.\"MerchantIdTahweel\", w.\"IsParent\", tm.\"MerchantBranchId\" AS \"TehwelMarchantBranchId\", v.\"AccountId\" AS \"mVisaAccountId\" " +
                "FROM \"Terminal\" t JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" JOIN \"Merchant\" m ON m.\"MerchantRefId\" = tm.\"MerchantRefId\" " +
                "JOIN \"WalletAccount\" w ON w.\"Id\" = t.\"WalletAccountId\" LEFT JOIN \"mVisaAccount\" v ON v.\"Id\" = t.\"mVisaAccountId\" " +
                "WHERE NOT w.\"IsDeleted\" AND (@MerchantRefId = 0 OR tm.\"MerchantRefId\" = @MerchantRefId) AND (@MerchantBranchId::bigint IS NULL OR tm.\"MerchantBranchId\" = @MerchantBranchId::bigint) " +
                "AND (@BankId::bigint IS NULL OR m.\"BankId\" = @BankId::bigint) ORDER BY w.\"IsParent\" DESC, t.\"TerminalId\"", requestParameter);
        }

        /// <summary>
        /// The wallet, where a terminal of the merchant holds it
        /// </summary>
        public static WalletAccount GetWalletAccountByIdAndMerchantRefId(long id, int merchantRefId)
        {
            return DataAccess.QueryFirst<WalletAccount>("SELECT w.* FROM \"WalletAccount\" w WHERE w.\"Id\" = @id AND EXISTS (SELECT 1 FROM \"Terminal\" t JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" " +
                "WHERE t.\"WalletAccountId\" = w.\"Id\" AND tm.\"MerchantRefId\" = @merchantRefId)", new { id, merchantRefId });
        }

        public static WalletAccountR2P GetWalletAccountMobileNumberById(long id)
        {
            // Only MobileNumber is selected, so nothing else of the wallet is read.
            return DataAccess.QueryFirst<WalletAccountR2P>("SELECT \"MobileNumber\" FROM \"WalletAccount\" WHERE \"Id\" = @id", new { id });
        }

    }
}
