namespace Common.Constants
{
    /// <summary>
    /// Explicit values start at 1, so 0 matches no named member.
    /// </summary>
    public enum SurveyQuestionType
    {
        SingleSelect = 1,
        MultipleSelect = 2,
    }
}
