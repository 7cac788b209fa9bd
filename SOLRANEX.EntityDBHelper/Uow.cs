/*
 * Holds an operation's pending writes and carries them out together when Commit is called.
 * Repositories are obtained from the provider given at construction, and this unit of work is
 * passed along with each request for one. Commit opens a transaction, runs the queued actions in
 * order, then saves each recorded entity that Repository<object>.Resolve accepts against the Added
 * map. It empties all three lists before completing the scope, so they are cleared only by a
 * Commit that runs through without throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work an operation runs in: it reaches the repositories through its provider,
    /// keeps what they are asked to write and writes it all at Commit, in one transaction
    /// </summary>
    public class Uow
    {
        /// <summary>
        /// Actions queued for Commit, run in insertion order ahead of the saves of Written.
        /// </summary>
        internal readonly List<Action> Pending = new List<Action>();
        /// <summary>
        /// Objects keyed by name with case-insensitive keys, so "Abc" and "ABC" are one entry;
        /// Commit passes it to Resolve for each written entity and empties it afterwards.
        /// </summary>
        internal readonly Dictionary<string, object> Added = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Entities to save at Commit; each is saved only if Resolve returns true for it, under the
        /// key that Key gives for its runtime type.
        /// </summary>
        internal readonly List<object> Written = new List<object>();

        public Uow(RepositoryProvider repositoryProvider)
        {
            RepositoryProvider = repositoryProvider;
        }

        protected RepositoryProvider RepositoryProvider { get; private set; }

        /// <summary>
        /// Does all its work synchronously and returns an already completed task, so awaiting it
        /// adds no asynchrony; with nothing recorded it opens a transaction and writes nothing.
        /// </summary>
        public Task Commit()
        {
            // Required joins a caller's ambient transaction if one exists, so these writes then
            // commit or roll back with it.
            using (var scope = new TransactionScope(TransactionScopeOption.Required))
            {
                // An exception from any action leaves the scope without Complete, rolling back
                // every write made so far, and skips the clearing below, so the lists keep their
                // contents.
                foreach (var write in Pending)
                {
                    write();
                }
                // Where is evaluated lazily, so Resolve is called for each entity as the loop
                // reaches it, after every queued action has run.
                foreach (var entity in Written.Where(e => SOLRANEX.EntityDBHelper.Repository<object>.Resolve(e, Added)))
                {
                    DataAccess.Save(entity, SOLRANEX.EntityDBHelper.Repository<object>.Key(entity.GetType()));
                }
                // Cleared inside the scope and before Complete, so only a Commit that got this far
                // forgets its work.
                Pending.Clear();
                Added.Clear();
                Written.Clear();
                // Lets the transaction commit when the scope is disposed, or lets an outer scope
                // commit it when this one joined an ambient transaction.
                scope.Complete();
            }
            return Task.FromResult(0);
        }

        /// <summary>
        /// Asks the provider for the repository of T, handing it this unit of work.
        /// </summary>
        private Repository<T> Repository<T>() where T : class
        {
            return RepositoryProvider.GetRepository<T>(this);
        }

        /// <summary>
        /// Each property asks the provider again on every read; whether the same instance comes
        /// back depends on the provider.
        /// </summary>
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
        public Repository<AggregatorAccount> AggregatorAccount { get { return Repository<AggregatorAccount>(); } }
        public Repository<ApplePayAccount> ApplePayAccount { get { return Repository<ApplePayAccount>(); } }
        public Repository<BenefitAccount> BenefitAccount { get { return Repository<BenefitAccount>(); } }
        public Repository<CyberSourceAccount> CyberSourceAccount { get { return Repository<CyberSourceAccount>(); } }
        public Repository<EPGAccount> EPGAccount { get { return Repository<EPGAccount>(); } }
        public Repository<MasterVisaAccount> MasterVisaAccount { get { return Repository<MasterVisaAccount>(); } }
        public Repository<MerchantData> MerchantData { get { return Repository<MerchantData>(); } }
        public Repository<MerchantDocument> MerchantDocument { get { return Repository<MerchantDocument>(); } }
        public Repository<MerchantMDR> MerchantMDR { get { return Repository<MerchantMDR>(); } }
        public Repository<MerchantMDRExpTemplate> MerchantMDRExpTemplate { get { return Repository<MerchantMDRExpTemplate>(); } }
        public Repository<MerchantSettlement> MerchantSettlement { get { return Repository<MerchantSettlement>(); } }
        public Repository<MiGSAccount> MiGSAccount { get { return Repository<MiGSAccount>(); } }
        public Repository<MoMoPayAccount> MoMoPayAccount { get { return Repository<MoMoPayAccount>(); } }
        public Repository<MPGSAccount> MPGSAccount { get { return Repository<MPGSAccount>(); } }
        public Repository<TokenizationAccount> TokenizationAccount { get { return Repository<TokenizationAccount>(); } }
        public Repository<TouchPointAccount> TouchPointAccount { get { return Repository<TouchPointAccount>(); } }
        public Repository<TransactionLimit> TransactionLimit { get { return Repository<TransactionLimit>(); } }
        public Repository<UPGAccountData> UPGAccountData { get { return Repository<UPGAccountData>(); } }
    }
}
