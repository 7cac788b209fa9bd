using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Transactions;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work an operation runs in: it reaches the repositories through its provider,
    /// keeps what they are asked to write and writes it all at Commit, in one transaction
    /// </summary>
    public class Uow
    {
        internal readonly List<Action> Pending = new List<Action>();

        public Uow(RepositoryProvider repositoryProvider)
        {
            RepositoryProvider = repositoryProvider;
        }

        protected RepositoryProvider RepositoryProvider { get; private set; }

        public Task Commit()
        {
            using (var scope = new TransactionScope(TransactionScopeOption.Required))
            {
                foreach (var write in Pending)
                {
                    write();
                }
                Pending.Clear();
                scope.Complete();
            }
            return Task.FromResult(0);
        }

        private Repository<T> Repository<T>() where T : class
        {
            return RepositoryProvider.GetRepository<T>(this);
        }

        public Repository<ConfigurationProfile> ConfigurationProfile { get { return Repository<ConfigurationProfile>(); } }
        public Repository<InventoryItems_InventoryTerminal> InventoryItems_InventoryTerminal { get { return Repository<InventoryItems_InventoryTerminal>(); } }
        public Repository<InventoryItems_SIMCard> InventoryItems_SIMCard { get { return Repository<InventoryItems_SIMCard>(); } }
        public Repository<InventoryTerminal_History> InventoryTerminal_History { get { return Repository<InventoryTerminal_History>(); } }
        public Repository<Merchant> Merchant { get { return Repository<Merchant>(); } }
        public Repository<mVisaAccount> mVisaAccount { get { return Repository<mVisaAccount>(); } }
        public Repository<TahweelScheme> TahweelScheme { get { return Repository<TahweelScheme>(); } }
        public Repository<Terminal> Terminal { get { return Repository<Terminal>(); } }
        public Repository<TerminalMerchant> TerminalMerchant { get { return Repository<TerminalMerchant>(); } }
        public Repository<UserProfile> UserProfile { get { return Repository<UserProfile>(); } }
        public Repository<VposTerminalConfig> VposTerminalConfig { get { return Repository<VposTerminalConfig>(); } }
        public Repository<WalletAccount> WalletAccount { get { return Repository<WalletAccount>(); } }
    }
}
