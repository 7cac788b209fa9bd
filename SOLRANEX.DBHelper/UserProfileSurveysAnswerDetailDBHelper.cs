/*
 * Inserts one survey answer detail row and writes the value Insert returns back into its Id.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class UserProfileSurveysAnswerDetailDBHelper
    {
        public static void SaveUserProfileSurveysAnswerDetail(UserProfileSurveysAnswerDetail detail)
        {
            detail.Id = DataAccess.Insert(detail, "Id");
        }
    }
}
