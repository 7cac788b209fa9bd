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
        }

        public BankConfiguration GetBankConfiguration(long bankId)
        {
            return DataAccess.QueryFirst<BankConfiguration>("SELECT * FROM \"BankConfiguration\" WHERE \"BankId\" = @bankId", new { bankId });
        }
    }
}
