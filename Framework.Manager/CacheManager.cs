using Common.Constants;
using System.Linq;
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;

namespace Framework.Manager
{
    /// <summary>
    /// Holds the lookup lists that the operations read often, loaded from the database on first use
    /// </summary>
    public class CacheManager
    {
        private static CacheManager instance;

        public static CacheManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var cache = new CacheManager();
                    cache.Init();
                    instance = cache;
                }
                return instance;
            }
        }

        public List<Country> CountryList { get; set; }
        public List<State> StateList { get; set; }
        public List<Currency> CurrencyList { get; set; }
        public List<Governorate> GovernorateList { get; set; }
        public List<IssuancePlaceOffice> IssuancePlaceOfficeList { get; set; }
        public List<TransactionTypes> TransactionTypesList { get; set; }

        public void Init()
        {
            CountryList = DataAccess.Query<Country>("SELECT * FROM \"Country\"");
            StateList = DataAccess.Query<State>("SELECT * FROM \"State\"");
            CurrencyList = DataAccess.Query<Currency>("SELECT * FROM \"Currency\"");
            GovernorateList = DataAccess.Query<Governorate>("SELECT * FROM \"Governorate\"");
            IssuancePlaceOfficeList = DataAccess.Query<IssuancePlaceOffice>("SELECT * FROM \"IssuancePlaceOffice\"");
            TransactionTypesList = DataAccess.Query<TransactionTypes>("SELECT * FROM \"TransactionTypes\"");
            MerchantList = DataAccess.Query<Merchant>("SELECT * FROM \"Merchant\"");
            MerchantCategoryCodeList = DataAccess.Query<MerchantCategoryCode>("SELECT * FROM \"MerchantCategoryCode\"");
            TerminalIDsList = DataAccess.Query<decimal>("SELECT \"TerminalId\" FROM \"Terminal\"");
            BankConfigurationlist = DataAccess.Query<BankConfiguration>("SELECT * FROM \"BankConfiguration\"");
            TransactionResponseList = DataAccess.Query<TransactionResponse>("SELECT * FROM \"TransactionResponse\"");
        }

        public BankConfiguration GetBankConfiguration(long bankId)
        {
            return DataAccess.QueryFirst<BankConfiguration>("SELECT * FROM \"BankConfiguration\" WHERE \"BankId\" = @bankId", new { bankId });
        }

        /// <summary>
        /// Books a new terminal id for a deploy under way: false when a terminal has it or another deploy booked it
        /// </summary>
        public bool AddNewBookedTerminalId(decimal newterminalId)
        {
            lock (bookedTerminalIds)
            {
                return !TerminalIDsList.Contains(newterminalId) && bookedTerminalIds.Add(newterminalId);
            }
        }

        public void AddNewTerminalId(decimal terminalId)
        {
            lock (bookedTerminalIds)
            {
                if (!TerminalIDsList.Contains(terminalId)) TerminalIDsList.Add(terminalId);
            }
        }

        public void DeleteBookedTerminalId(decimal terminalId)
        {
            lock (bookedTerminalIds)
            {
                bookedTerminalIds.Remove(terminalId);
            }
        }

        private readonly HashSet<decimal> bookedTerminalIds = new HashSet<decimal>();

        /// <summary>
        /// The bulk terminal uploads being saved now, so that one can be stopped
        /// </summary>
        public List<BulkTerminalMaster> BulkTerminalMasterList { get; set; } = new List<BulkTerminalMaster>();
        public List<Merchant> MerchantList { get; set; }
        public List<decimal> TerminalIDsList { get; set; }
        /// <summary>
        /// Books a new merchant id for a merchant being registered: false when a merchant has it or another registration booked it
        /// </summary>
        public bool AddNewBookedMerchantId(decimal merchantId)
        {
            lock (bookedMerchantIds)
            {
                return !MerchantList.Any(m => m.MerchantId == merchantId) && bookedMerchantIds.Add(merchantId);
            }
        }

        private readonly HashSet<decimal> bookedMerchantIds = new HashSet<decimal>();

        public List<MerchantCategoryCode> MerchantCategoryCodeList { get; set; }
        /// <summary>
        /// Keeps the merchant (a saved one) in the cached merchants, or drops it (a deleted one)
        /// </summary>
        public void AddNewMerchant(CachedMerchant cachedMerchant)
        {
            lock (bookedMerchantIds)
            {
                MerchantList.RemoveAll(m => m.MerchantRefId == cachedMerchant.MerchantRefId);
                if (!cachedMerchant.IsDeleted)
                {
                    MerchantList.Add(new Merchant { MerchantRefId = cachedMerchant.MerchantRefId, MerchantId = cachedMerchant.MerchantId, BankId = cachedMerchant.BankId, SettlementAccountType = cachedMerchant.SettlementAccountType });
                }
            }
        }

        public void DeleteBookedMerchantId(decimal merchantId)
        {
            lock (bookedMerchantIds)
            {
                bookedMerchantIds.Remove(merchantId);
            }
        }

        public List<BulkMerchantMaster> BulkMerchantMasterList { get; set; } = new List<BulkMerchantMaster>();
        public List<BulkR2PMaster> BulkR2PMasterList { get; set; } = new List<BulkR2PMaster>();
        public List<BulkRefundMaster> BulkRefundMasterList { get; set; } = new List<BulkRefundMaster>();
        public List<BankConfiguration> BankConfigurationlist { get; set; }
        public List<TransactionResponse> TransactionResponseList { get; set; }

        /// <summary>
        /// The text shown for a host's action code, null when the code is unknown; displayMessage asks for the text
        /// shown to users (the only text kept)
        /// </summary>
        public string GetTransactionResponse(string actionCode, bool displayMessage)
        {
            var response = TransactionResponseList.FirstOrDefault(r => r.ActionCode == actionCode);
            return response == null ? null : response.Description;
        }

        /// <summary>
        /// The text of the action code given as a number (0 is "00")
        /// </summary>
        public string GetTransactionResponseDescription(int actionCode)
        {
            return GetTransactionResponse(actionCode.ToString("00"), true);
        }

        /// <summary>
        /// The transaction type of a message type and processing code (TransactionTypes), 0 when none is configured
        /// </summary>
        public int WrapTransactionLookup(int messageTypeId, int processingCode, bool isOfflinePinValid, string messageFormat = null)
        {
            var transactionType = TransactionTypesList.FirstOrDefault(t => t.MessageTypeID != null && t.ProcessingCode != null
                && int.Parse(t.MessageTypeID) == messageTypeId && int.Parse(t.ProcessingCode) == processingCode);
            return transactionType != null ? transactionType.TransactionTypeId : 0;
        }

        /// <summary>
        /// The display name of the transaction type
        /// </summary>
        public string WrapTransactionTypeName(int txnTypeId, CUBELang language)
        {
            var transactionType = TransactionTypesList.FirstOrDefault(t => t.TransactionTypeId == txnTypeId);
            return transactionType == null ? null : transactionType.DisplayName;
        }
        public List<BulkDisputeMaster> BulkDisputeMasterList { get; set; } = new List<BulkDisputeMaster>();
    }
}
