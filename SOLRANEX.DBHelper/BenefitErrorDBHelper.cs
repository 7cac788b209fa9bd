using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class BenefitErrorDBHelper
    {
        public static void SaveBenefitError(BenefitError benefitError)
        {
            benefitError.CreationDate = System.DateTime.Now;
            DataAccess.Insert(benefitError, "LogId");
        }
    }
}
