/*
 * Records Benefit errors with a creation time and reads back the latest error logged for a payment
 * id.
 */
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class BenefitErrorDBHelper
    {
        public static void SaveBenefitError(BenefitError benefitError)
        {
            // The local time is stamped over whatever the caller set. GetBenefitError relies on
            // this value to pick the newest entry.
            benefitError.CreationDate = System.DateTime.Now;
            DataAccess.Insert(benefitError, "LogId");
        }
        /// <summary>
        /// The error that Benefit logged for the payment
        /// </summary>
        public static BenefitError GetBenefitError(Guid id)
        {
            // The Guid is compared as text. When several errors share the id, only the one with
            // the latest CreationDate comes back.
            return DataAccess.QueryFirst<BenefitError>("SELECT * FROM \"BenefitError\" WHERE \"Id\" = @id ORDER BY \"CreationDate\" DESC LIMIT 1", new { id = id.ToString() });
        }

    }
}
