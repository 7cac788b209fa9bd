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
            return DataAccess.QueryFirst<WalletAccount>("SELECT * FROM \"WalletAccount\" WHERE \"Id\" = @id", new { id });
        }
        /// <summary>
        /// The wallets of the terminals (of the merchant, branch and bank where given): the parent first
        /// </summary>
        public static List<ParentChildWallet> GetParentChildWalletSearch(GetParentChildWalletReq requestParameter)
        {
            return DataAccess.Query<ParentChildWallet>("SELECT w.*, t.\"TerminalId\"::text AS \"TerminalId\", m.\"MerchantName\" AS \"Name\", t.\"mVisaAccountId\"::text AS \"mVisaAccountId\", t.\"IsMVisa\" AS \"mVisaMerchantTerminal\", " +
                "t.\"DeployDate\", COUNT(*) OVER ()::int AS \"TotalCount\" FROM \"Terminal\" t JOIN \"TerminalMerchant\" tm ON tm.\"NodeId\" = t.\"NodeId\" JOIN \"Merchant\" m ON m.\"MerchantRefId\" = tm.\"MerchantRefId\" " +
                "JOIN \"WalletAccount\" w ON w.\"Id\" = t.\"WalletAccountId\" WHERE (@MerchantRefId IS NULL OR tm.\"MerchantRefId\"::text = @MerchantRefId) " +
                "AND (@MerchantBranchId IS NULL OR tm.\"MerchantBranchId\"::text = @MerchantBranchId) AND (@BankId IS NULL OR m.\"BankId\"::text = @BankId) ORDER BY w.\"IsParent\" DESC, t.\"TerminalId\"",
                requestParameter);
        }

        public static long SaveWalletAccount(WalletAccount walletAccount)
        {
            return DataAccess.Save(walletAccount, "Id");
        }

    }
}
