/*
 * Records that a user answered a survey, by survey id and user id, with the creation date.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class UserProfileSurveysAnswer
    {
        public long Id { get; set; }
        public long SurveyId { get; set; }
        public long UserId { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
