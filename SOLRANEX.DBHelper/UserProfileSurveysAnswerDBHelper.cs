using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class UserProfileSurveysAnswerDBHelper
    {
        public static long SaveUserProfileSurveysAnswer(UserProfileSurveysAnswer answer)
        {
            return DataAccess.Insert(answer, "Id");
        }
    }
}
