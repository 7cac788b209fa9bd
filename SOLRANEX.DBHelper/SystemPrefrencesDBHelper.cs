using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class SystemPrefrencesDBHelper
    {
        public static SystemPrefrence GetSystemPrefrenceForBank(long? bankId)
        {
            return DataAccess.QueryFirst<SystemPrefrence>("SELECT * FROM \"SystemPrefrence\" WHERE \"BankId\" = @bankId ORDER BY \"Id\" DESC", new { bankId });
        }

        /// <summary>
        /// Inserts the bank's preferences, or updates them where they have an id; returns the id
        /// </summary>
        public static long SaveSystemPrefrence(SystemPrefrence prefrence)
        {
            return DataAccess.Save(prefrence, "Id");
        }
    }
}
