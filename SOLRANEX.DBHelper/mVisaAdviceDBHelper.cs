using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class mVisaAdviceDBHelper
    {
        /// <summary>
        /// The advice received for the retrieval reference number, if any
        /// </summary>
        public static mVisaAdvice GetmVisaAdviceByRRN(string rrn)
        {
            return DataAccess.QueryFirst<mVisaAdvice>("SELECT * FROM \"mVisaAdvice\" WHERE \"RRN\" = @rrn ORDER BY \"Id\" DESC LIMIT 1", new { rrn });
        }

        /// <summary>
        /// Inserts a new advice, or updates the one with the given id
        /// </summary>
        public static void SavemVisaAdvice(mVisaAdvice advice)
        {
            advice.Id = DataAccess.Save(advice, "Id");
        }
    }
}
